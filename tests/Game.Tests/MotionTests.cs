using System.Collections.Generic;
using Assets;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class MotionTests
{
    private static GameObject Obj(string name, float x = 0, float y = 0, string tag = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0);
        if (tag != null)
        {
            go.tag = tag;
        }

        return go;
    }

    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but was " + actual);
    }

    private static Rigidbody2D Body(GameObject go)
    {
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        return body;
    }

    private static void EveryPhysicsStep(GameObject go, ActionBase action)
    {
        go.AddComponent<FixedUpdateTrigger>().ActionsToExecute = new List<ActionBase> { action };
    }

    [Fact]
    public void MoveTowardsChasesTheTaggedTargetAndStopsDistanceShort()
    {
        EngineHost.Reset();
        Obj("Player", 10, 0, "Player").SetActive(true);
        var enemy = Obj("Enemy");
        var move = enemy.AddComponent<MoveTowards>();
        move.Tag = "Player";
        move.Rigidbody2D = Body(enemy);
        move.MovementSpeed = 1;
        move.Distance = 3;
        EveryPhysicsStep(enemy, move);
        enemy.SetActive(true);

        EngineHost.Step(2);
        Near(new Vector3(1, 0, 0), enemy.transform.position);
        EngineHost.StepSeconds(1);

        Near(new Vector3(7, 0, 0), enemy.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MoveTowardsKeepsThePerAxisMinimumDistance()
    {
        EngineHost.Reset();
        var target = Obj("Target", 10, 1);
        target.SetActive(true);
        var enemy = Obj("Enemy");
        var move = enemy.AddComponent<MoveTowards>();
        move.GameObjectToMoveTo = target;
        move.Rigidbody2D = Body(enemy);
        move.MovementSpeed = 1;
        move.MinimumDistance = 2;
        move.MinimumDistanceMultiplicator = 1;
        EveryPhysicsStep(enemy, move);
        enemy.SetActive(true);

        EngineHost.StepSeconds(1);

        // The y gap of 1 is below the minimum 2, so the aim point is pushed down to y 0.
        Assert.Equal(0, enemy.transform.position.y, 3);
        Assert.InRange(enemy.transform.position.x, 9, 10);
    }

    [Fact]
    public void MoveAndRotateBackAndForthReverseAtTheEnds()
    {
        EngineHost.Reset();
        var go = Obj("Platform");
        var target = Obj("End", 1, 0).transform;
        var move = go.AddComponent<MoveBackAndForth>();
        move.TransformToMove = go.transform;
        move.Target = target;
        move.DeltaChange = 0.5f;
        var rotate = go.AddComponent<RotateBackAndForth>();
        rotate.TransformToRotate = go.transform;
        rotate.TargetRotation = new Vector3(0, 0, 90);
        rotate.DeltaChange = 0.5f;
        go.SetActive(true);

        var xs = new List<float>();
        var zs = new List<float>();
        for (int i = 0; i < 5; i++)
        {
            move.ExecuteAction();
            rotate.ExecuteAction();
            xs.Add(go.transform.position.x);
            zs.Add((float)System.Math.Round(go.transform.eulerAngles.z));
        }

        Assert.Equal(new List<float> { 0.5f, 1, 0.5f, 0, 0.5f }, xs);
        Assert.Equal(new List<float> { 45, 90, 45, 0, 45 }, zs);
    }

    [Fact]
    public void MoveToGameObjectMovesAtSpeedPerPhysicsStepFromWhereItStarts()
    {
        EngineHost.Reset();
        Obj("Goal", 12, 0, "Finish").SetActive(true);
        var mover = Obj("Mover", 2, 0);
        var move = mover.AddComponent<MoveToGameObject>();
        move.GameObjectToMove = mover;
        move.TagOfGameObjectToMoveTo = "Finish";
        move.Speed = 1;
        mover.SetActive(true);

        move.ExecuteAction();
        EngineHost.Step(1);
        // Drawn at its start before the first physics step.
        Near(new Vector3(2, 0, 0), mover.transform.position);
        EngineHost.Step(2);
        // Two physics steps reached 3 and 4; the frame lies half way into the next step.
        Near(new Vector3(3.5f, 0, 0), mover.transform.position);
        EngineHost.StepSeconds(0.3f);

        Assert.InRange(mover.transform.position.x, 11, 12);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MoveToGameObjectKillsTweensResetsVelocityAndStops()
    {
        EngineHost.Reset();
        Obj("Goal", 100, 0, "Finish").SetActive(true);
        var mover = Obj("Mover");
        var body = Body(mover);
        body.velocity = new Vector2(5, 0);
        var tween = mover.AddComponent<DOTweenAnimation>();
        tween.endValueV3 = new Vector3(0, 50, 0);
        var move = mover.AddComponent<MoveToGameObject>();
        move.GameObjectToMove = mover;
        move.TagOfGameObjectToMoveTo = "Finish";
        move.StopTweens = true;
        move.Speed = 1;
        mover.SetActive(true);
        EngineHost.Step(1);

        move.ExecuteAction();
        Assert.False(tween.tween.IsActive());
        Assert.Equal(Vector2.zero, body.velocity);
        EngineHost.Step(6);
        move.StopAction();
        var stoppedAt = mover.transform.position;
        EngineHost.Step(10);

        Assert.True(stoppedAt.x > 0);
        Assert.Equal(stoppedAt, mover.transform.position);
    }

    [Fact]
    public void SetLerpToPositionTargetRetargetsTheLerpWhichStepsThereByFrames()
    {
        EngineHost.Reset();
        var lerper = Obj("Lerper", 0, 0, "Respawn");
        var lerp = lerper.AddComponent<LerpToPosition>();
        lerp.TransformToLerp = lerper.transform;
        lerp.TransformToLerpTo = lerper.transform;
        lerp.DeltaRatio = 0.25f;
        lerper.SetActive(true);
        var setter = Obj("Setter").AddComponent<SetLerpToPositionTarget>();
        setter.LerpToPositionGameObjectTag = "Respawn";
        setter.TargetToSet = Obj("Spot", 4, 0).transform;
        setter.gameObject.SetActive(true);

        setter.ExecuteAction();
        lerp.ExecuteAction();
        EngineHost.Step(2);
        Near(new Vector3(1, 0, 0), lerper.transform.position);
        EngineHost.Step(10);

        // The last drawn ratio is 1 - DeltaRatio: it stops one step short of the target.
        Near(new Vector3(3, 0, 0), lerper.transform.position);
    }

    [Fact]
    public void FollowGameObjectJumpsOntoTheTaggedObject()
    {
        EngineHost.Reset();
        Obj("Player", 3, 4, "Player").SetActive(true);
        var follower = Obj("Follower");
        var follow = follower.AddComponent<FollowGameObject>();
        follow.TagOfGameObjectToFollow = "Player";
        follow.GameObjectToMove = follower;
        follower.SetActive(true);

        follow.ExecuteAction();

        Near(new Vector3(3, 4, 0), follower.transform.position);
    }

    [Fact]
    public void JumpToPositionBeforeGoesBackToWhereItWasSecondsAgo()
    {
        EngineHost.Reset();
        var go = Obj("Wisp");
        var jump = go.AddComponent<JumpToPositionBefore>();
        jump.TransformToMove = go.transform;
        jump.PositionSecondsBefore = 0.5f;
        jump.MaxTimeDifferenceInSeconds = 0.05f;
        go.SetActive(true);
        for (int i = 1; i <= 60; i++)
        {
            go.transform.position = new Vector3(i, 0, 0);
            EngineHost.Step(1);
        }

        Assert.True(jump.ExecuteAction());
        Near(new Vector3(30, 0, 0), go.transform.position);
        // The history is cleared after a jump.
        Assert.False(jump.ExecuteAction());
        EngineHost.Step(1);
        jump.PositionSecondsBefore = 5;
        // Nothing was recorded near five seconds ago.
        Assert.False(jump.ExecuteAction());
    }

    [Fact]
    public void RotateTurnsByTheRotationPlusARandomOffset()
    {
        EngineHost.Reset();
        var go = Obj("Saw");
        var rotate = go.AddComponent<Rotate>();
        rotate.TransformToRotate = go.transform;
        rotate.Rotation = new Vector3(0, 0, 10);
        go.SetActive(true);

        rotate.ExecuteAction();
        rotate.ExecuteAction();
        Assert.Equal(20, go.transform.eulerAngles.z, 3);
        rotate.RandomizationOffsetMax = 5;
        go.transform.rotation = Quaternion.identity;
        rotate.ExecuteAction();

        var angles = go.transform.eulerAngles;
        Assert.InRange(angles.z, 10, 15);
        Assert.InRange(angles.x, 0, 5);
        Assert.NotEqual(10, angles.z, 3);
    }

    [Fact]
    public void RotateIntoMovementDirectionTurnsTowardTheLastMove()
    {
        EngineHost.Reset();
        var go = Obj("Fish");
        var rotate = go.AddComponent<RotateIntoMovementDirection>();
        rotate.Transform = go.transform;
        rotate.LerpT = 0.5f;
        go.SetActive(true);
        EngineHost.Step(2);
        rotate.ExecuteAction();
        Assert.Equal(0, go.transform.eulerAngles.z, 3);

        go.transform.position = new Vector3(1, 0, 0);
        EngineHost.Step(1);
        rotate.ExecuteAction();

        // Moving right aims at 90 degrees; LerpT 0.5 turns half way.
        Assert.Equal(45, go.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void LookAtAndLookAt2DPointAtTheTarget()
    {
        EngineHost.Reset();
        Obj("Player", 0, 5, "Player").SetActive(true);
        var go = Obj("Eye");
        var look2D = go.AddComponent<LookAt2D>();
        look2D.GameObjectChangeLook = go;
        look2D.Tag = "Player";
        var head = Obj("Head");
        var look = head.AddComponent<LookAt>();
        look.GameObjectChangeLook = head;
        look.GameObjectToLookAt = Obj("Target", 3, 0);
        go.SetActive(true);
        head.SetActive(true);

        look2D.ExecuteAction();
        look.ExecuteAction();

        Near(Vector3.up, go.transform.right);
        Near(Vector3.right, head.transform.forward);
    }

    [Fact]
    public void ChangeScaleLerpsToTheTargetAndStopCancels()
    {
        EngineHost.Reset();
        var go = Obj("Blob");
        var scale = go.AddComponent<ChangeScale>();
        scale.TransformToChange = go.transform;
        scale.TargetScale = new Vector3(2, 2, 2);
        scale.RepititionDeltaTime = 0.1f;
        scale.DeltaRatio = 0.3f;
        go.SetActive(true);

        scale.ExecuteAction();
        EngineHost.StepSeconds(0.45f);
        Near(new Vector3(2, 2, 2), go.transform.localScale);
        scale.TargetScale = Vector3.one;
        scale.ExecuteAction();
        EngineHost.StepSeconds(0.15f);
        scale.StopAction();
        EngineHost.StepSeconds(1);

        Near(new Vector3(1.7f, 1.7f, 1.7f), go.transform.localScale);
    }

    [Fact]
    public void ParalaxScrollingMovesByTheWatchedMoveTimesTheFactor()
    {
        EngineHost.Reset();
        var player = Obj("Player", 5, 0, "Player");
        player.SetActive(true);
        var background = Obj("Background");
        var paralax = background.AddComponent<ParalaxScrolling>();
        paralax.TransformToWatchTag = "Player";
        paralax.TransformToMove = background.transform;
        paralax.MovementFactor = -0.5f;
        EveryPhysicsStep(background, paralax);
        background.SetActive(true);
        EngineHost.Step(1);

        player.transform.position = new Vector3(7, 2, 0);
        EngineHost.Step(3);

        Near(new Vector3(-1, -1, 0), background.transform.position);
    }

    [Fact]
    public void HoriziontalLayoutByRendererLaysOutChildrenUntilThePlayerDies()
    {
        EngineHost.Reset();
        var row = Obj("Row", 10, 0);
        var widths = new[] { 2f, 3f, 4f };
        var children = new List<GameObject>();
        foreach (var width in widths)
        {
            var child = new GameObject("Heart");
            child.transform.SetParent(row.transform);
            child.AddComponent<SpriteRenderer>().BoundsSize = new Vector3(width, 1, 0);
            children.Add(child);
        }

        children[1].SetActive(false);
        row.AddComponent<HoriziontalLayoutByRenderer>().XSpacing = 1;
        row.SetActive(true);
        var player = Obj("Player");
        var health = player.AddComponent<Health>();
        health.MaxLife = 1;
        var dying = player.AddComponent<Dying>();
        dying.Healt = health;
        dying.IsPlayerTrigger = true;
        dying.ActionsToExecute = new List<ActionBase>();
        player.SetActive(true);
        EngineHost.Step(2);

        Assert.Equal(11, children[0].transform.position.x, 3);
        Assert.Equal(15, children[2].transform.position.x, 3);
        health.CurrentLife = 0;
        children[1].SetActive(true);
        EngineHost.Step(1);

        Assert.Equal(15, children[2].transform.position.x, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TweenFollowsItsPathAtSpeedAndRestartsWhenRunAgain()
    {
        EngineHost.Reset();
        var button = Obj("Button");
        var tween = button.AddComponent<Tween>();
        tween.Speed = 60;
        tween.PathInformation.Add(new TweenPath { TargetPosition = Obj("Slot", 0, 2).transform });
        tween.PathInformation.Add(new TweenPath { TargetPosition = Obj("Home", 3, 2).transform });
        button.SetActive(true);
        tween.IsRunning = true;

        EngineHost.Step(1);
        Near(new Vector3(0, 1, 0), button.transform.position);
        EngineHost.Step(3);
        Near(new Vector3(2, 2, 0), button.transform.position);
        EngineHost.Step(2);
        Near(new Vector3(3, 2, 0), button.transform.position);
        Assert.False(tween.IsRunning);

        tween.IsRunning = true;
        EngineHost.Step(1);
        // Back to the first target: one unit from (3, 2) toward (0, 2).
        Near(new Vector3(2, 2, 0), button.transform.position);
    }

    [Fact]
    public void FollowTargetStaysOnItsTarget()
    {
        EngineHost.Reset();
        var target = Obj("Projectile", 1, 1);
        target.SetActive(true);
        var glow = Obj("Glow");
        glow.AddComponent<FollowTarget>().Target = target.transform;
        glow.SetActive(true);

        EngineHost.Step(1);
        Near(new Vector3(1, 1, 0), glow.transform.position);
        target.transform.position = new Vector3(-4, 2, 0);
        EngineHost.Step(1);

        Near(new Vector3(-4, 2, 0), glow.transform.position);
    }
}

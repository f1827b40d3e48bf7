/*
 * Tests the movement, rotation, scaling, layout and tween components. Each test builds objects in
 * code, sets their fields while they are inactive, activates them and advances the simulated
 * engine through EngineHost. Every test begins with EngineHost.Reset so objects from earlier tests
 * do not leak in. Components are then driven directly through ExecuteAction and StopAction, or
 * indirectly through frames, physics steps and triggers. Positions are compared with a small
 * tolerance because interpolation and physics give float results.
 */
using System;
using System.Collections.Generic;
using Assets;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class MotionTests
{
    /// <summary>
    /// Returns the object inactive so the caller can add and configure components first. Objects
    /// used only as targets by reference, such as End, Target and Spot, are never activated.
    /// </summary>
    private static GameObject Obj(string name, float x = 0, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The setter runs right after AddComponent, and in the usual call pattern the object is still
    /// inactive, so the configured values are in place before activation.
    /// </summary>
    private static T Add<T>(GameObject go, Action<T> set) where T : Component
    {
        var component = go.AddComponent<T>();
        set(component);
        return component;
    }

    /// <summary>
    /// The expected vector always has z 0, so it fails for any actual z beyond the 0.001 tolerance.
    /// The failure message carries the actual vector.
    /// </summary>
    private static void Near(float x, float y, Vector3 actual)
    {
        Assert.True((new Vector3(x, y, 0) - actual).magnitude < 1e-3f, "was " + actual);
    }

    /// <summary>
    /// The enemy's MoveTowards is run only by a FixedUpdateTrigger, so it advances once per physics
    /// step. Gravity is off so nothing else moves the body. MovementSpeed 1 is set before the
    /// caller's setter, which may override it.
    /// </summary>
    private static GameObject Chaser(Action<MoveTowards> set)
    {
        var enemy = Obj("Enemy");
        var body = Add<Rigidbody2D>(enemy, b => b.gravityScale = 0);
        var move = Add<MoveTowards>(enemy, m => { m.Rigidbody2D = body; m.MovementSpeed = 1; set(m); });
        enemy.AddComponent<FixedUpdateTrigger>().ActionsToExecute = new List<ActionBase> { move };
        enemy.SetActive(true);
        return enemy;
    }

    [Fact]
    public void MoveTowardsChasesTheTargetByBodyStepsAndStopsDistanceShort()
    {
        EngineHost.Reset();
        Obj("Player", 10, 0, "Player").SetActive(true);
        var enemy = Chaser(m => { m.Tag = "Player"; m.Distance = 3; });

        // After two frames the enemy has made one body step of MovementSpeed 1 toward the player
        // on x.
        EngineHost.Step(2);
        Near(1, 0, enemy.transform.position);
        EngineHost.StepSeconds(1);

        // The player is at x 10 and Distance is 3, so the enemy halts at 10 − 3 = 7 even though
        // another second of steps would carry it further.
        Near(7, 0, enemy.transform.position);
    }

    [Fact]
    public void MoveTowardsKeepsThePerAxisMinimumDistance()
    {
        EngineHost.Reset();
        var target = Obj("Target", 10, 1);
        var enemy = Chaser(m => { m.GameObjectToMoveTo = target; m.MinimumDistance = 2; m.MinimumDistanceMultiplicator = 1; });

        EngineHost.StepSeconds(1);

        // The y gap 1 is under the minimum 2: the aim point is pushed down to y 0.
        Assert.Equal(0, enemy.transform.position.y, 3);
        // Only y is pinned exactly; x may end anywhere from 9 to 10 after one second of steps
        // toward x 10.
        Assert.InRange(enemy.transform.position.x, 9, 10);
    }

    [Fact]
    public void MoveAndRotateBackAndForthReverseAtTheEnds()
    {
        EngineHost.Reset();
        var go = Obj("Platform");
        // DeltaChange 0.5 is half the span per call: half of the one unit to End, and half of the
        // 90 degree target angle.
        var move = Add<MoveBackAndForth>(go, m => { m.TransformToMove = go.transform; m.Target = Obj("End", 1).transform; m.DeltaChange = 0.5f; });
        var rotate = Add<RotateBackAndForth>(go, r => { r.TransformToRotate = go.transform; r.TargetRotation = new Vector3(0, 0, 90); r.DeltaChange = 0.5f; });
        go.SetActive(true);

        var seen = new List<float>();
        // Each pass records x, then the rounded z angle, so the list alternates position and
        // angle.
        for (int i = 0; i < 5; i++)
        {
            move.ExecuteAction();
            rotate.ExecuteAction();
            seen.Add(go.transform.position.x);
            seen.Add((float)Math.Round(go.transform.eulerAngles.z));
        }

        // x goes 0.5, 1, reverses at End to 0.5, 0, then forward to 0.5 again. The angle follows
        // the same path: 45, 90, 45, 0, 45. Rounding removes float noise from eulerAngles.
        Assert.Equal(new List<float> { 0.5f, 45, 1, 90, 0.5f, 45, 0, 0, 0.5f, 45 }, seen);
    }

    [Fact]
    public void MoveToGameObjectMovesAtSpeedPerPhysicsStepFromWhereItStarts()
    {
        EngineHost.Reset();
        Obj("Goal", 12, 0, "Finish").SetActive(true);
        var mover = Obj("Mover", 2);
        var move = Add<MoveToGameObject>(mover, m => { m.GameObjectToMove = mover; m.TagOfGameObjectToMoveTo = "Finish"; m.Speed = 1; });
        mover.SetActive(true);

        // The goal is found by the Finish tag; the mover starts at x 2.
        move.ExecuteAction();
        EngineHost.Step(1);
        // At its start before the first physics step.
        Near(2, 0, mover.transform.position);
        EngineHost.Step(2);
        // Drawn half way between the last two physics steps, 3 and 4.
        Near(3.5f, 0, mover.transform.position);
        EngineHost.StepSeconds(0.3f);

        // The range lets the drawn position lag behind the physics position, but the position must
        // not pass the goal at x 12.
        Assert.InRange(mover.transform.position.x, 11, 12);
    }

    [Fact]
    public void MoveToGameObjectKillsTweensResetsVelocityAndStops()
    {
        EngineHost.Reset();
        Obj("Goal", 100, 0, "Finish").SetActive(true);
        var mover = Obj("Mover");
        var body = Add<Rigidbody2D>(mover, b => { b.gravityScale = 0; b.velocity = new Vector2(5, 0); });
        var tween = Add<DOTweenAnimation>(mover, t => t.endValueV3 = new Vector3(0, 50, 0));
        var move = Add<MoveToGameObject>(mover, m => { m.GameObjectToMove = mover; m.TagOfGameObjectToMoveTo = "Finish"; m.StopTweens = true; m.Speed = 1; });
        mover.SetActive(true);
        EngineHost.Step(1);

        // StopTweens makes ExecuteAction kill the DOTweenAnimation and zero the velocity of 5 set
        // above; both are checked immediately.
        move.ExecuteAction();
        Assert.False(tween.tween.IsActive());
        Assert.Equal(Vector2.zero, body.velocity);
        EngineHost.Step(6);
        Assert.True(mover.transform.position.x > 0);
        move.StopAction();
        var stoppedAt = mover.transform.position;
        EngineHost.Step(10);

        // Exact equality after ten more frames means no motion continues once StopAction has run.
        Assert.Equal(stoppedAt, mover.transform.position);
    }

    [Fact]
    public void SetLerpToPositionTargetRetargetsTheLerpThatStepsThereByFrames()
    {
        EngineHost.Reset();
        var lerper = Obj("Lerper", 0, 0, "Respawn");
        var lerp = Add<LerpToPosition>(lerper, l => { l.TransformToLerp = l.TransformToLerpTo = lerper.transform; l.DeltaRatio = 0.25f; });
        lerper.SetActive(true);
        var spot = Obj("Spot", 4).transform;
        // The setter looks the LerpToPosition up by the Respawn tag and retargets it from its own
        // transform to Spot at x 4.
        var setter = Add<SetLerpToPositionTarget>(Obj("Setter"), s => { s.LerpToPositionGameObjectTag = "Respawn"; s.TargetToSet = spot; });

        setter.ExecuteAction();
        lerp.ExecuteAction();
        EngineHost.Step(1);
        // DeltaRatio 0.25 of the 4-unit gap gives 1 after the first frame.
        Near(1, 0, lerper.transform.position);
        EngineHost.Step(10);

        // The tolerance is 0.001, so the lerp must actually reach x 4 and hold it, not only
        // approach it.
        Near(4, 0, lerper.transform.position);
    }

    [Fact]
    public void FollowGameObjectJumpsOnceAndFollowTargetStaysOnItsTarget()
    {
        EngineHost.Reset();
        var player = Obj("Player", 3, 4, "Player");
        player.SetActive(true);
        var follower = Obj("Follower");
        var follow = Add<FollowGameObject>(follower, f => { f.TagOfGameObjectToFollow = "Player"; f.GameObjectToMove = follower; });
        var glow = Obj("Glow");
        glow.AddComponent<FollowTarget>().Target = player.transform;
        follower.SetActive(true);
        glow.SetActive(true);

        // FollowGameObject copies the player's position once when executed, so the later move to
        // (-4, 2) leaves the follower at (3, 4). FollowTarget tracks every frame and ends on (-4,
        // 2).
        follow.ExecuteAction();
        player.transform.position = new Vector3(-4, 2, 0);
        EngineHost.Step(1);

        Near(3, 4, follower.transform.position);
        Near(-4, 2, glow.transform.position);
    }

    [Fact]
    public void JumpToPositionBeforeGoesBackToWhereItWasSecondsAgo()
    {
        EngineHost.Reset();
        var go = Obj("Wisp");
        var jump = Add<JumpToPositionBefore>(go, j => { j.TransformToMove = go.transform; j.PositionSecondsBefore = 0.5f; j.MaxTimeDifferenceInSeconds = 0.05f; });
        go.SetActive(true);
        // x is set to the frame index before each frame, giving 60 recorded positions.
        for (int i = 1; i <= 60; i++)
        {
            go.transform.position = new Vector3(i, 0, 0);
            EngineHost.Step(1);
        }

        Assert.True(jump.ExecuteAction());
        // Half a second back gives x 30. With 60 samples, that fits frames of 1/60 s: frame 30
        // lies 0.5 s before frame 60.
        Near(30, 0, go.transform.position);
        // A second jump without a frame in between returns false.
        Assert.False(jump.ExecuteAction());
        EngineHost.Step(1);
        jump.PositionSecondsBefore = 5;
        // Five seconds lies before the roughly one second of recorded frames, and the test expects
        // false.
        Assert.False(jump.ExecuteAction());
    }

    [Fact]
    public void RotateTurnsByTheRotationPlusARandomOffset()
    {
        EngineHost.Reset();
        var go = Obj("Saw");
        var rotate = Add<Rotate>(go, r => { r.TransformToRotate = go.transform; r.Rotation = new Vector3(0, 0, 10); });
        go.SetActive(true);

        rotate.ExecuteAction();
        rotate.ExecuteAction();
        // Each call adds the 10 degree Rotation around z.
        Assert.Equal(20, go.transform.eulerAngles.z, 3);
        rotate.RandomizationOffsetMax = 5;
        go.transform.rotation = Quaternion.identity;
        rotate.ExecuteAction();

        var angles = go.transform.eulerAngles;
        // With RandomizationOffsetMax 5, one call from identity must give z strictly above 10 and
        // at most 15, and x from 0 to 5. The random offset therefore adds to Rotation and also
        // reaches the x axis.
        Assert.InRange(angles.z, 10.001f, 15);
        Assert.InRange(angles.x, 0, 5);
    }

    [Fact]
    public void RotateIntoMovementDirectionTurnsTowardTheLastMove()
    {
        EngineHost.Reset();
        var go = Obj("Fish");
        var rotate = Add<RotateIntoMovementDirection>(go, r => { r.Transform = go.transform; r.LerpT = 0.5f; });
        go.SetActive(true);
        // Two frames without movement leave the angle at 0 when the action runs.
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
        var eye = Obj("Eye");
        var look2D = Add<LookAt2D>(eye, l => { l.GameObjectChangeLook = eye; l.Tag = "Player"; });
        var head = Obj("Head");
        var look = Add<LookAt>(head, l => { l.GameObjectChangeLook = head; l.GameObjectToLookAt = Obj("Target", 3); });

        look2D.ExecuteAction();
        look.ExecuteAction();

        // The eye's right vector points up toward the Player at (0, 5), found by tag. The head's
        // forward vector points toward Target at (3, 0). Neither looking object is activated.
        Near(0, 1, eye.transform.right);
        Near(1, 0, head.transform.forward);
    }

    [Fact]
    public void ChangeScaleLerpsToTheTargetAndStopCancels()
    {
        EngineHost.Reset();
        var go = Obj("Blob");
        // TargetScale has z 0 because Near compares the whole vector against z 0.
        var scale = Add<ChangeScale>(go, s => { s.TransformToChange = go.transform; s.TargetScale = new Vector3(2, 2, 0); s.RepititionDeltaTime = 0.1f; s.DeltaRatio = 0.3f; });
        go.SetActive(true);

        scale.ExecuteAction();
        EngineHost.StepSeconds(0.45f);
        // Within 0.45 s of 0.1 s repetitions, the scale has reached (2, 2) within 0.001.
        Near(2, 2, go.transform.localScale);
        scale.TargetScale = Vector3.zero;
        scale.ExecuteAction();
        EngineHost.StepSeconds(0.15f);
        scale.StopAction();
        EngineHost.StepSeconds(1);

        // 1.4 equals 2 − 0.3 × 2, one DeltaRatio share of the way from 2 toward 0. The idle second
        // after StopAction leaves the scale there.
        Near(1.4f, 1.4f, go.transform.localScale);
    }

    [Fact]
    public void ParalaxScrollingMovesByTheWatchedMoveTimesTheFactor()
    {
        EngineHost.Reset();
        var player = Obj("Player", 5, 0, "Player");
        player.SetActive(true);
        var background = Obj("Background");
        var paralax = Add<ParalaxScrolling>(background, p => { p.TransformToWatchTag = "Player"; p.TransformToMove = background.transform; p.MovementFactor = -0.5f; });
        background.SetActive(true);
        // One frame lets the component note the player's start at (5, 0) before the player moves.
        EngineHost.Step(1);

        player.transform.position = new Vector3(7, 2, 0);
        paralax.ExecuteAction();
        paralax.ExecuteAction();

        // The player moved by (2, 2), and (2, 2) × −0.5 gives (−1, −1). The second call adds
        // nothing because no further move happened in between.
        Near(-1, -1, background.transform.position);
    }

    [Fact]
    public void HoriziontalLayoutByRendererLaysOutChildrenUntilThePlayerDies()
    {
        EngineHost.Reset();
        var row = Obj("Row", 10);
        var children = new List<GameObject>();
        foreach (var width in new[] { 2f, 3f, 4f })
        {
            var child = new GameObject("Heart");
            child.transform.SetParent(row.transform);
            child.AddComponent<SpriteRenderer>().BoundsSize = new Vector3(width, 1, 0);
            children.Add(child);
        }

        // The middle child of width 3 starts inactive and must be skipped by the layout.
        children[1].SetActive(false);
        row.AddComponent<HoriziontalLayoutByRenderer>().XSpacing = 1;
        row.SetActive(true);
        var player = Obj("Player");
        var health = Add<Health>(player, h => h.MaxLife = 1);
        Add<Dying>(player, d => { d.Healt = health; d.IsPlayerTrigger = true; d.ActionsToExecute = new List<ActionBase>(); });
        player.SetActive(true);
        EngineHost.Step(2);

        // Children sit left to right from the row at x 10: the width 2 child is centred at 10 + 1
        // = 11. The next left edge is 10 + 2 + XSpacing 1 = 13, so the width 4 child is centred at
        // 13 + 2 = 15.
        Assert.Equal(11, children[0].transform.position.x, 3);
        Assert.Equal(15, children[2].transform.position.x, 3);
        health.CurrentLife = 0;
        children[1].SetActive(true);
        EngineHost.Step(1);

        // Once life is 0 and the player has died, reactivating the middle child does not relayout.
        // Otherwise the last child would move to 10 + 2 + 1 + 3 + 1 + 2 = 19.
        Assert.Equal(15, children[2].transform.position.x, 3);
    }

    [Fact]
    public void TweenFliesToTheNextTargetOfItsPathEachTimeItIsStarted()
    {
        EngineHost.Reset();
        var button = Obj("Button");
        var tween = Add<Tween>(button, t => t.Speed = 60);
        tween.PathInformation.Add(new TweenPath { TargetPosition = Obj("Slot", 0, 2).transform });
        tween.PathInformation.Add(new TweenPath { TargetPosition = Obj("Home", 3, 2).transform });
        button.SetActive(true);
        tween.IsRunning = true;

        // The first start flies to the first path target, Slot at (0, 2); IsRunning turns false on
        // arrival.
        EngineHost.Step(4);
        Near(0, 2, button.transform.position);
        Assert.False(tween.IsRunning);

        tween.IsRunning = true;
        EngineHost.Step(2);
        // Speed 60 moves the button one unit per frame here. Two frames take it from x 0 to 2
        // toward Home, and the next two stop it at Home's 3 without overshooting.
        Near(2, 2, button.transform.position);
        EngineHost.Step(2);
        Near(3, 2, button.transform.position);
        Assert.False(tween.IsRunning);
    }
}

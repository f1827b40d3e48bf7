/*
 * Tests the player wisp's physics: stick-driven Boost with speed-dependent drag, constant and
 * randomized input, dashes, one-shot body actions, explosion and attractor forces, speed-up zones,
 * and the rigidbody tuning presets stored through GameSaveManager. Objects are built and
 * configured while inactive, then EngineHost is stepped and velocity, drag, position or UI text is
 * read back. Axis input is faked with Input.SetAxis. Every test ends by asserting
 * EngineHost.Errors is empty, so an error logged during the run fails it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityExtension.Persistence;
using Xunit;

public class MovementTests
{
    /// <summary>An inactive wisp tagged Player: body without gravity, stick Axis and Boost (force 10).</summary>
    private static Boost Wisp()
    {
        var go = new GameObject("Wisp") { tag = "Player" };
        go.SetActive(false);
        // ForceMultiplicator 10, MaxDrag 1 and the linear drag curve are the values the boost and
        // drag expectations below are computed from.
        var boost = go.AddComponent<Boost>();
        (boost.Rigidbody2D, boost.Axis) = (Body(go), go.AddComponent<Axis>());
        (boost.Axis.XAxisName, boost.Axis.YAxisName) = ("Horizontal", "Vertical");
        (boost.ForceMultiplicator, boost.MaxDrag, boost.DragSpeedCurve) = (10, 1, AnimationCurve.Linear(0, 0, 1, 1));
        return boost;
    }

    /// <summary>
    /// Gravity is off, so only the tested components and existing velocity move the body.
    /// </summary>
    private static Rigidbody2D Body(GameObject go)
    {
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        return body;
    }

    /// <summary>An active body with a circle collider at the point.</summary>
    private static Rigidbody2D Body(float x, float y)
    {
        var go = new GameObject("Body");
        go.transform.position = new Vector3(x, y, 0);
        // The collider lets physics queries such as the explosion radius, the attractor and the
        // trigger area see this body.
        go.AddComponent<CircleCollider2D>();
        return Body(go);
    }

    /// <summary>
    /// For a trigger, the action list is replaced with exactly the given action, which is null when
    /// none is passed.
    /// </summary>
    private static T Add<T>(Component on, ActionBase action = null) where T : Component
    {
        var c = on.gameObject.AddComponent<T>();
        if (c is TriggerBase t)
            t.ActionsToExecute = new List<ActionBase> { action };
        return c;
    }

    [Fact]
    public void StickBoostsBySpeedAndDragFollowsSpeed()
    {
        EngineHost.Reset();
        var boost = Wisp();
        Add<AxisTrigger>(boost, boost).IsTriggerEnabled = true;
        boost.gameObject.SetActive(true);
        var body = boost.Rigidbody2D;

        Input.SetAxis("Horizontal", 1f);
        EngineHost.Step();
        // One step at full stick gives 10 × 0.51 × 0.9 = 4.59 on x.
        Assert.Equal(10 * 0.51f * 0.9f, body.velocity.x, 3);
        EngineHost.StepSeconds(0.5f);
        // After another half second of full stick, the speed is above 15 and y is still exactly 0.
        Assert.True(body.velocity.x > 15 && body.velocity.y == 0);
        Input.SetAxis("Horizontal", 0f);
        EngineHost.Step(2);
        // The expected drag runs linearly from 0.1 at rest to MaxDrag 1 at speed 45, following the
        // linear DragSpeedCurve. 45 is the MaxSpeed the SpeedUp test reads back for a default
        // wisp. The 0.02 band absorbs the last step's change in speed.
        var drag = Mathf.Lerp(0.1f, 1f, body.velocity.magnitude / 45);
        Assert.InRange(body.drag, drag - 0.02f, drag + 0.02f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SteeringAgainstFastTravelBrakesAndIdleLowSpeedDamps()
    {
        EngineHost.Reset();
        var boost = Wisp();
        boost.ForceMultiplicator = 0.2f;
        var constant = Add<ConstantInput>(boost);
        (constant.Boost, constant.Direction) = (boost, Vector2.left);
        boost.gameObject.SetActive(true);
        var body = boost.Rigidbody2D;

        body.velocity = new Vector2(10, 0);
        EngineHost.Step(2);
        // With input pushing left against 10 units/s to the right, the body loses 2.4 to 3 in two
        // steps.
        Assert.InRange(body.velocity.x, 7f, 7.6f);
        body.velocity = new Vector2(8.5f, 0);
        EngineHost.Step(2);
        // From 8.5 the loss over two steps is only 0.1 to 1, so braking is stronger at the higher
        // speed.
        Assert.InRange(body.velocity.x, 7.5f, 8.4f);
        constant.enabled = false;
        body.velocity = new Vector2(2, 0);
        EngineHost.StepSeconds(0.1f);
        // With input disabled, nothing pushes the body, yet 2 units/s falls to 0.4–0.8 within 0.1
        // s: low speed is damped while idle.
        Assert.InRange(body.velocity.x, 0.4f, 0.8f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RandomizedConstantInputPushesInItsRange()
    {
        EngineHost.Reset();
        var boost = Wisp();
        var constant = Add<ConstantInput>(boost);
        constant.Boost = boost;
        var randomize = Add<RandomizeConstantInput>(boost);
        (randomize.ConstantInput, randomize.MinimumInput, randomize.MaximumInput) = (constant, Vector2.up, new Vector2(0, 3));
        boost.gameObject.SetActive(true);

        EngineHost.StepSeconds(0.2f);
        // The randomized direction stays between MinimumInput and MaximumInput on y. x is 0 in
        // both bounds, so the velocity gains only y.
        Assert.InRange(constant.Direction.y, 1f, 3f);
        Assert.True(boost.Rigidbody2D.velocity.y > 1 && boost.Rigidbody2D.velocity.x == 0);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BoostActionBaseBoostsItsCount()
    {
        EngineHost.Reset();
        var boost = Wisp();
        var action = Add<BoostActionBase>(boost);
        (action.Boost, action.Direction, action.NumberOfTimesToBoost) = (boost, Vector2.up, 3);
        boost.gameObject.SetActive(true);
        var body = boost.Rigidbody2D;

        EngineHost.Step(3);
        // Before ExecuteAction, three steps leave the body at rest: the action does nothing until
        // started.
        Assert.Equal(Vector2.zero, body.velocity);
        action.ExecuteAction();
        EngineHost.Step();
        var first = body.velocity.y;
        EngineHost.Step(2);
        var third = body.velocity.y;
        EngineHost.Step(3);
        // The speed rises from the first to the third step. Three steps later it is no higher,
        // because NumberOfTimesToBoost 3 is used up and nothing pushes any more.
        Assert.True(first > 0 && third > first && body.velocity.y <= third);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WispFreezesOnDeathOrLevelFinished()
    {
        EngineHost.Reset();
        foreach (Action raise in new Action[] { GameEvents.Instance.InvokePlayerDied, GameEvents.Instance.InvokeLevelFinished })
        {
            var boost = Wisp();
            boost.gameObject.SetActive(true);
            boost.Rigidbody2D.velocity = new Vector2(5, 0);
            // After either event the wisp turns kinematic, and its velocity of 5 never moves it
            // off the origin.
            raise();
            EngineHost.Step(3);
            Assert.True(boost.Rigidbody2D.isKinematic);
            Assert.Equal(Vector3.zero, boost.transform.position);
            // The first wisp is destroyed and a frame stepped before the next pass builds another
            // Player-tagged wisp.
            UnityEngine.Object.Destroy(boost.gameObject);
            EngineHost.Step();
        }

        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>An active wisp with a Dash of power 20 × (masking 60 → 0.4, plus 0.2), after-push 2, stopping after 0.1 s.</summary>
    private static Dash Dasher()
    {
        var boost = Wisp();
        var dash = Add<Dash>(boost);
        (dash.Rigidbody2D, dash.Axis, dash.ParticleMaskingPercentage) = (boost.Rigidbody2D, boost.Axis, Add<ParticleMaskingPercentage>(boost));
        dash.ParticleMaskingPercentage.maskingPercentage = 60;
        (dash.MinimumDashPowerFactor, dash.DashMultiplactor, dash.AfterDashMultiplactor, dash.StopMovementAfter) = (0.2f, 20, 2, 0.1f);
        boost.gameObject.SetActive(true);
        return dash;
    }

    [Fact]
    public void DashAlongStickStopsAtWallsAndEndsOnKill()
    {
        EngineHost.Reset();
        var wall = new GameObject("Wall") { layer = 8 };
        wall.transform.position = new Vector3(3, 0, 0);
        wall.AddComponent<BoxCollider2D>();
        var dash = Dasher();
        (dash.RaycastLayers, dash.StopMovementAfter) = (1 << 8, 5);
        var body = dash.Rigidbody2D;
        Input.SetAxis("Horizontal", 1f);
        body.velocity = new Vector2(0, 5);

        Assert.True(dash.ExecuteAction());
        // ExecuteAction clears the prior upward velocity at once.
        Assert.Equal(Vector2.zero, body.velocity);
        EngineHost.Step();
        // 12 = DashMultiplactor 20 × (0.4 + MinimumDashPowerFactor 0.2), along the stick to the
        // right.
        Assert.True(body.velocity == new Vector2(12, 0));
        EngineHost.StepSeconds(0.5f);
        // At 12 units/s, half a second would pass x 3. The wisp ends between 2.4 and 3, stopped
        // short of the wall.
        Assert.InRange(dash.transform.position.x, 2.4f, 3f);
        GameEvents.Instance.InvokeEnemyKilled();
        Assert.Equal(Vector2.zero, body.velocity);
        EngineHost.Step();
        // A kill during the dash zeroes the velocity at once. On the next step
        // AfterDashMultiplactor 2 is applied along the dash direction, giving x 2.
        Assert.Equal(2f, body.velocity.x, 3);
        body.velocity = new Vector2(10, 0);
        GameEvents.Instance.InvokeEnemyKilled();
        // A second kill, with no dash running, halves the velocity from 10 to 5 instead of zeroing
        // it.
        Assert.Equal(new Vector2(5, 0), body.velocity);
        Input.SetAxis("Horizontal", 0f);
        // With the stick at rest there is no direction, so the dash is refused.
        Assert.False(dash.ExecuteAction());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DashAgainstDirectionObjectPushesAfterAndCoolsDown()
    {
        EngineHost.Reset();
        var dash = Dasher();
        (dash.DirectionGameObject, dash.DashRestriction, dash.AbilityCooldown) = (new GameObject("Arrow"), true, 0.5f);
        var body = dash.Rigidbody2D;
        Input.SetAxis("Horizontal", 1f);

        Assert.True(dash.ExecuteAction());
        EngineHost.Step();
        // With DashRestriction on and a DirectionGameObject set, the dash goes along −y at 12
        // although the stick points right.
        Assert.Equal(-12f, body.velocity.y, 3);
        // The 0.5 s AbilityCooldown rejects a dash straight after the first.
        Assert.False(dash.ExecuteAction());
        EngineHost.StepSeconds(0.2f);
        // After 0.2 s, past StopMovementAfter 0.1, the velocity has fallen to between −2 and −1.5.
        Assert.InRange(body.velocity.y, -2f, -1.5f);
        EngineHost.StepSeconds(0.4f);
        // 0.2 + 0.4 s exceeds the 0.5 s cooldown, so dashing works again.
        Assert.True(dash.ExecuteAction());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BodyActionsJumpPushBrakeDragKinematic()
    {
        EngineHost.Reset();
        var body = Body(0, 0);
        body.gameObject.SetActive(false);
        (body.tag, body.drag) = ("Enemy", 0.2f);
        var jump = Add<Jump>(body);
        (jump.Rigidbody2D, jump.Axis, jump.JumpForceMultiplicator) = (body, Add<Axis>(body), 3);
        jump.Axis.YAxisName = "Vertical";
        var push = Add<AddForce>(body);
        (push.Rigidbody2D, push.Force, push.ForceMode2D, push.RelativeForce) = (body, new Vector2(2, 0), ForceMode2D.Impulse, true);
        var brake = Add<Break>(body);
        (brake.Tag, brake.Ratio) = ("Enemy", 0.5f);
        var change = Add<ChangeDrag>(body);
        (change.Rigidbody2D, change.NewDrag) = (body, 3);
        var kinematic = Add<ChangeRigidbodyKinematic>(body);
        (kinematic.Tag, kinematic.IsKinematic) = ("Enemy", true);
        var controller = Add<LinearDragController>(body);
        (controller.RigidBodyToControl, controller.AnimationCurve) = (body, AnimationCurve.Linear(0, 0, 1, 1));
        (controller.MaxDrag, controller.StartSpeed, controller.EndSpeed, controller.enabled) = (10, 2, 6, false);
        body.gameObject.SetActive(true);
        // The z rotation of 90 degrees makes the body's local x point world up, which AddForce's
        // relative force relies on.
        body.transform.eulerAngles = new Vector3(0, 0, 90);
        EngineHost.Step();

        jump.ExecuteAction();
        Input.SetAxis("Vertical", -0.2f);
        jump.ExecuteAction();
        jump.ExecuteAction();
        // The first jump runs with the stick at rest. After two more with a slight downward stick,
        // the test expects y exactly −3: JumpForceMultiplicator 3, pointing down.
        Assert.Equal(-3f, body.velocity.y, 3);
        push.ExecuteAction();
        // The relative impulse (2, 0) points world up after the rotation. At the default mass of 1
        // it adds 2 to y: −3 + 2 = −1, which is Vector2.down.
        Assert.True(body.velocity == Vector2.down);
        body.velocity = new Vector2(4, 0);
        brake.ExecuteAction();
        // Break finds the body by the Enemy tag, and Ratio 0.5 halves (4, 0) to (2, 0).
        Assert.Equal(new Vector2(2, 0), body.velocity);
        Assert.True(change.ExecuteAction());
        Assert.Equal(3f, body.drag);
        Assert.True(change.StopAction());
        // StopAction restores the drag of 0.2 that the body had before ChangeDrag.
        Assert.Equal(0.2f, body.drag);
        kinematic.ExecuteAction();
        // Turning kinematic also zeroes the velocity.
        Assert.True(body.isKinematic && body.velocity == Vector2.zero);
        body.velocity = new Vector2(4, 0);
        kinematic.StopAction();
        Assert.False(body.isKinematic);
        (body.drag, controller.enabled) = (0, true);
        EngineHost.Step();
        // At speed 4 between StartSpeed 2 and EndSpeed 6, the linear curve gives (4 − 2) / (6 − 2)
        // = 0.5, and 0.5 × MaxDrag 10 = 5.
        Assert.Equal(5f, body.drag, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ExplosionPushesBodiesAwayWithFalloffDelayTorque()
    {
        EngineHost.Reset();
        var center = new GameObject("Bomb");
        var explosion = center.AddComponent<AddExplosionForce2D>();
        (explosion.StartingPoint, explosion.LayersToInclude, explosion.Radius, explosion.ForceMultiplicator) = (center.transform, -1, 5, 10);
        (explosion.ForceMode2D, explosion.DistanceTimeMultipler, explosion.TorgueMultiplicator) = (ForceMode2D.Impulse, 0.1f, 1);
        explosion.UseDistanceForceDegration = explosion.AddTorgue = true;
        // The bodies lie at distances 2, 4 and 3 inside Radius 5; the one at 10 lies outside it.
        Rigidbody2D near = Body(2, 0), far = Body(-4, 0), top = Body(0, 3), outside = Body(10, 0);

        explosion.ExecuteAction();
        EngineHost.StepSeconds(0.25f);
        // DistanceTimeMultipler 0.1 delays each push by distance × 0.1: 0.2 s at distance 2, 0.3 s
        // at 3, 0.4 s at 4. By 0.25 s only the near body has moved. Its 10/3 fits
        // ForceMultiplicator 10 / (distance 2 + 1).
        Assert.Equal(10f / 3, near.velocity.x, 3);
        Assert.Equal(Vector2.zero, far.velocity);
        EngineHost.StepSeconds(0.25f);
        // The same falloff gives 10 / (4 + 1) = 2 away to the left for the far body and 10 / (3 +
        // 1) = 2.5 upward for the top one.
        Assert.Equal((-2f, 2.5f), (far.velocity.x, top.velocity.y));
        Assert.True(top.angularVelocity > 0 && near.angularVelocity == 0);
        Assert.Equal(Vector2.zero, outside.velocity);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AttractorPullsUntilStopped()
    {
        EngineHost.Reset();
        var center = new GameObject("Hole");
        center.transform.position = Vector3.up;
        var attractor = center.AddComponent<Attractor2D>();
        (attractor.StartingPoint, attractor.LayersToInclude, attractor.Radius, attractor.ForceMultiplicator) = (center.transform, -1, 10, 7);
        (attractor.RepeatRate, attractor.ForceMode2D) = (0.1f, ForceMode2D.Impulse);
        var body = Body(6, 1);
        body.velocity = new Vector2(0, 3);

        attractor.ExecuteAction();
        EngineHost.Step();
        // After one pull the upward 3 is gone and x is −1. That is 7 / (distance 6 + 1), the same
        // falloff the explosion numbers follow.
        Assert.Equal(new Vector2(-1, 0), body.velocity);
        EngineHost.StepSeconds(0.25f);
        // RepeatRate 0.1 keeps pulling, so within a quarter second x drops below −2.5, with no
        // spin added.
        Assert.True(body.velocity.x < -2.5f && body.angularVelocity == 0);
        attractor.StopAction();
        var speed = body.velocity;
        EngineHost.StepSeconds(0.3f);
        // Once stopped, 0.3 s of steps leaves the velocity untouched, since gravity is off and
        // drag is at its default.
        Assert.Equal(speed, body.velocity);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SpeedUpZonesScaleBrakeOrReverse()
    {
        EngineHost.Reset();
        foreach (var (x, modifier) in new[] { (20f, 2f), (40f, 0.5f), (60f, -1f) })
        {
            var zone = new GameObject("Zone");
            zone.transform.position = new Vector3(x, 0, 0);
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            var speedUp = zone.AddComponent<SpeedUp>();
            (speedUp.LayerMask, speedUp.Modifier) = (1, modifier);
        }

        var projectile = Wisp();
        projectile.gameObject.tag = "Untagged";
        projectile.gameObject.SetActive(true);
        var boost = Wisp();
        boost.gameObject.AddComponent<CircleCollider2D>();
        boost.gameObject.SetActive(true);
        var tween = Body(0, 5).gameObject.AddComponent<Tween>();
        tween.Speed = 3;
        Rigidbody2D slow = Body(0, 10), reversed = Body(0, 15), byTrigger = Body(0, 20);
        var stop = Add<Break>(byTrigger);
        stop.Rigidbody2D = byTrigger;
        Add<AxisTrigger>(byTrigger, stop).Name = "ReverseMovement";

        boost.transform.position = tween.transform.position = new Vector3(20, 0, 0);
        EngineHost.Step(2);
        // Inside the ×2 zone, the wisp's ForceMultiplicator 10 and MaxSpeed 45 double to 20 and
        // 90, and the Tween's Speed 3 becomes 6.
        Assert.Equal((20f, 90f, 6f), (boost.ForceMultiplicator, boost.MaxSpeed, tween.Speed));
        boost.transform.position = tween.transform.position = Vector3.zero;
        EngineHost.Step(2);
        // Leaving the zone restores the original values instead of leaving them scaled.
        Assert.Equal((10f, 45f, 3f), (boost.ForceMultiplicator, boost.MaxSpeed, tween.Speed));
        foreach (var (body, x) in new[] { (slow, 40f), (reversed, 60f), (byTrigger, 60f) })
            (body.velocity, body.position) = (new Vector2(4, 0), new Vector2(x, 0));
        EngineHost.Step(2);
        // ×0.5 turns 4 into 2 and ×−1 turns 4 into −4. The body with an AxisTrigger named
        // ReverseMovement ends at 0 instead: in the reversing zone its Break action runs.
        Assert.Equal((2f, -4f, 0f), (slow.velocity.x, reversed.velocity.x, byTrigger.velocity.x));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Each call points persistence at a new, empty temp folder, so presets saved by other tests or
    /// earlier calls are not seen.
    /// </summary>
    private static void TempFolder() => EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "movement-" + Guid.NewGuid().ToString("N")));

    private static SetRigidBodyViewModel Panel()
    {
        var go = new GameObject("Panel");
        go.SetActive(false);
        var p = go.AddComponent<SetRigidBodyViewModel>();
        T Ui<T>() where T : Component => new GameObject().AddComponent<T>();
        (p.Name, p.SaveButton, p.ResetButton) = (Ui<Dropdown>(), Ui<Button>(), Ui<Button>());
        (p.Mass, p.LinearDrag, p.AngularDrag, p.GravityScale) = (Ui<InputField>(), Ui<InputField>(), Ui<InputField>(), Ui<InputField>());
        (p.BoostRepeatRate, p.BoostForceMultiplactor, p.BoostEndTimeOffset) = (Ui<InputField>(), Ui<InputField>(), Ui<InputField>());
        // The UI fields are wired while the panel is inactive; one frame after activation the
        // panel has filled them.
        go.SetActive(true);
        EngineHost.Step();
        return p;
    }

    [Fact]
    public void TuningPanelCreatesListsSavesAndResetsPresets()
    {
        EngineHost.Reset();
        TempFolder();
        var panel = Panel();
        // In an empty folder the panel creates five default presets and shows Mass 1.
        Assert.Equal(new[] { "Option1", "Option2", "Option3", "Option4", "Option5" }, panel.Name.options.Select(o => o.text));
        Assert.Equal("1", panel.Mass.text);

        // A fresh folder holding only Fast and Slow; the dropdown lists Fast first, so Mass shows
        // 2.
        TempFolder();
        GameSaveManager.Save(new RigidbodyDataObject { Mass = 2 }, "Fast");
        GameSaveManager.Save(new RigidbodyDataObject { Mass = 5 }, "Slow");
        panel = Panel();
        Assert.Equal("2", panel.Mass.text);
        panel.Name.value = 1;
        Assert.Equal("5", panel.Mass.text);
        panel.Mass.text = "7";
        panel.SaveButton.onClick.Invoke();
        Assert.Equal(7f, GameSaveManager.Load<RigidbodyDataObject>("Slow").Mass);
        // Saving overwrote Slow instead of adding a file, so exactly two presets remain.
        Assert.Equal(2, GameSaveManager.LoadFiles<RigidbodyDataObject>().Count());
        panel.ResetButton.onClick.Invoke();
        Assert.Equal("1", panel.Mass.text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SetRigidBodyAppliesCyclesAndShowsPresets()
    {
        EngineHost.Reset();
        TempFolder();
        GameSaveManager.Save(new RigidbodyDataObject { Mass = 2, LinearDrag = 0.5f, BoostForceMultiplacator = 7, BoostRepeatRate = 0.05f }, "A");
        GameSaveManager.Save(new RigidbodyDataObject(), "B");
        var boost = Wisp();
        boost.RepeatRate = 100;
        Add<AxisTrigger>(boost, boost).IsTriggerEnabled = true;
        var set = Add<SetRigidBody>(boost);
        (set.Boost, set.Rigidbody2D) = (boost, boost.Rigidbody2D);
        var info = Add<SetTextWithRigidBodyInformation>(boost);
        (info.SetRigidBody, info.Rigidbody2D, info.Boost, info.Text, info.TimeUntilReset) = (set, boost.Rigidbody2D, boost, new GameObject().AddComponent<Text>(), 1);
        boost.gameObject.SetActive(true);
        EngineHost.Step(2);

        // The first NextName selects preset A, which ExecuteAction then applies to the body and
        // the Boost.
        set.NextName();
        Assert.True(set.ExecuteAction());
        Assert.Equal((2f, 0.5f, 7f), (boost.Rigidbody2D.mass, boost.Rigidbody2D.drag, boost.ForceMultiplicator));
        Input.SetAxis("Horizontal", 1f);
        EngineHost.StepSeconds(0.2f);
        Assert.True(boost.Rigidbody2D.velocity.x > 1);
        info.ExecuteAction();
        // The text starts with the preset name on its own line, followed by the mass.
        Assert.StartsWith("A" + Environment.NewLine + "Mass: 2", info.Text.text);
        EngineHost.StepSeconds(1.1f);
        // TimeUntilReset 1 clears the text once 1.1 s has passed.
        Assert.Equal(string.Empty, info.Text.text);
        set.NextName();
        set.NextName();
        // With two presets, two more NextName calls cycle through B and back to A.
        Assert.Equal("A", set.RigidBodyDataObjectName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DetectedCollidersMultiplyMovementSpeed()
    {
        EngineHost.Reset();
        var area = new GameObject("Area");
        area.SetActive(false);
        var shape = area.AddComponent<CircleCollider2D>();
        (shape.isTrigger, shape.radius) = (true, 2);
        var detected = area.AddComponent<DetectedColliders>();
        var move = area.AddComponent<MoveTowards>();
        move.MovementSpeed = 2;
        var multiply = area.AddComponent<MultiplyMovementSpeedByDetectedColliders>();
        (multiply.DetectedColliders, multiply.MoveTowards) = (detected, move);
        area.SetActive(true);
        Rigidbody2D a = Body(1, 0), b = Body(0, 1);
        // A third body at (5, 5) lies outside the radius-2 trigger and must not be counted.
        Body(5, 5);

        EngineHost.Step(2);
        multiply.ExecuteAction();
        // Two colliders inside turn MovementSpeed 2 into 6, which fits 2 × (count + 1).
        Assert.Equal(6f, move.MovementSpeed);
        b.position = new Vector2(0, 9);
        EngineHost.Step(2);
        multiply.ExecuteAction();
        Assert.Equal(new[] { a.GetComponent<Collider2D>() }, detected.Colliders);
        // With one collider left, the speed is 4 = 2 × (1 + 1), computed from the original 2
        // rather than from the previous 6.
        Assert.Equal(4f, move.MovementSpeed);
        Assert.Empty(EngineHost.Errors);
    }
}

/*
 * Drives input-reading components frame by frame through EngineHost, which scripts axes, buttons,
 * keys and the mouse and records logged errors. Every test starts with EngineHost.Reset. Most
 * objects are built inactive, wired up and only then activated. A Health that starts at 100 and
 * loses one per DealDamage works as a counter of how often a trigger ran its action. Cursor
 * visibility, transform rotation and the recorded GamePad.Vibration table show the other effects.
 * Most tests finish by requiring an empty error list.
 */
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

public class InputTests
{
    /// <summary>An inactive object with an Axis on the Horizontal/Vertical sticks and a health that each hit lowers by one.</summary>
    private static (GameObject Go, Health Health, DealDamage Hit) Player()
    {
        var go = new GameObject("Player");
        // Kept inactive so the caller can add and configure a trigger before the object goes live.
        go.SetActive(false);
        var axis = go.AddComponent<Axis>();
        axis.XAxisName = "Horizontal";
        axis.YAxisName = "Vertical";
        var health = go.AddComponent<Health>();
        health.MaxLife = 100;
        var hit = go.AddComponent<DealDamage>();
        // One point per execution, so 100 minus CurrentLife is the number of times the trigger
        // fired.
        hit.Amount = 1;
        hit.Health = health;
        return (go, health, hit);
    }

    /// <summary>
    /// Adds a trigger of type T whose only action is the given one, with ExecuteActions as the
    /// default mode. Enabling the trigger and activating the object are left to the caller.
    /// </summary>
    private static T Trigger<T>(GameObject go, ActionBase action, TriggerExecutionType type = TriggerExecutionType.ExecuteActions) where T : TriggerBase
    {
        var trigger = go.AddComponent<T>();
        trigger.ActionsToExecute = new List<ActionBase> { action };
        trigger.TriggerExecutionType = type;
        return trigger;
    }

    [Fact]
    public void AxisTriggerFiresWhileTheStickIsDeflectedOnceOnlyWhenAskedAndWhileEnabled()
    {
        EngineHost.Reset();
        var (go, health, hit) = Player();
        var held = Trigger<AxisTrigger>(go, hit);
        held.IsTriggerEnabled = true;
        go.SetActive(true);
        var (other, onceHealth, onceHit) = Player();
        var once = Trigger<AxisTrigger>(other, onceHit);
        // The chained assignment sets both flags to true.
        once.IsTriggerEnabled = once.ExecuteOnlyOnce = true;
        other.SetActive(true);

        // With the stick at rest for two frames both healths stay at 100, so a centred axis does
        // not fire.
        EngineHost.Step(2);
        Assert.Equal(100, health.CurrentLife);
        Input.SetAxis("Vertical", -0.5f);
        // Three frames with Vertical at -0.5 cost the held trigger one life per frame (100 to 97),
        // so a negative deflection counts. The ExecuteOnlyOnce trigger fires a single time (99).
        EngineHost.Step(3);
        Assert.Equal(97, health.CurrentLife);
        Assert.Equal(99, onceHealth.CurrentLife);
        // After EnableTrigger(false), two more deflected frames leave life at 97.
        held.EnableTrigger(false);
        EngineHost.Step(2);
        Assert.Equal(97, health.CurrentLife);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ButtonTriggersFireOnHoldPressAndReleaseOfTheMappedButton()
    {
        EngineHost.Reset();
        var lives = new List<Health>();
        // One player per input method, in this order, so the list positions below match
        // ButtonPress, ButtonDown and ButtonUp.
        foreach (var method in new[] { InputMethod.ButtonPress, InputMethod.ButtonDown, InputMethod.ButtonUp })
        {
            var (go, health, hit) = Player();
            var trigger = Trigger<ButtonInputTriggerBase>(go, hit);
            trigger.InputMethod = method;
            trigger.ButtonToUse = GameButtons.Dash;
            go.SetActive(true);
            lives.Add(health);
        }

        // Holding Fire1 for three frames shows GameButtons.Dash reacting to it. ButtonPress fires
        // every frame (97), ButtonDown only on the first frame (99) and ButtonUp not yet (100).
        Input.SetButton("Fire1", true);
        EngineHost.Step(3);
        Assert.Equal(new float[] { 97, 99, 100 }, lives.ConvertAll(h => h.CurrentLife));
        // Releasing over two frames fires only ButtonUp, once (100 to 99), while the other two
        // stay where they were.
        Input.SetButton("Fire1", false);
        EngineHost.Step(2);
        Assert.Equal(new float[] { 97, 99, 99 }, lives.ConvertAll(h => h.CurrentLife));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnyButtonTriggerFiresOnceForEachKeyPressOrStickPush()
    {
        EngineHost.Reset();
        var (go, health, hit) = Player();
        Trigger<AnyButtonTrigger>(go, hit);
        go.SetActive(true);
        // One idle frame before any input, so the first press is seen as a change.
        EngineHost.Step();

        // Holding Space for three frames costs a single life, so the trigger fires on the press
        // and not on every held frame.
        Input.SetKey(KeyCode.Space, true);
        EngineHost.Step(3);
        Assert.Equal(99, health.CurrentLife);
        Input.SetKey(KeyCode.Space, false);
        // Releasing Space and pushing the stick fully right counts as a new press: one more life,
        // 98.
        Input.SetAxis("Horizontal", 1f);
        EngineHost.Step(3);
        Assert.Equal(98, health.CurrentLife);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MouseMoveShowsTheCursorAndStillnessHidesItAfterTheDelay()
    {
        EngineHost.Reset();
        var go = new GameObject("Cursor");
        go.SetActive(false);
        var trigger = Trigger<MouseMoveTrigger>(go, go.AddComponent<HideCursor>(), TriggerExecutionType.StopActions);
        trigger.HideDelayInSeconds = 0.5f;
        go.SetActive(true);
        // Hidden first so that showing it after the move can be observed.
        Cursor.visible = false;

        // The cursor shows on the frame after the move. It is still visible after 0.4 s of
        // stillness and hidden once 0.6 s have passed, beyond the 0.5 s delay.
        Input.SetMousePosition(new Vector3(10, 10, 0));
        EngineHost.Step();
        Assert.True(Cursor.visible);
        EngineHost.StepSeconds(0.4f);
        Assert.True(Cursor.visible);
        EngineHost.StepSeconds(0.2f);
        Assert.False(Cursor.visible);
        // A further move shows the cursor again.
        Input.SetMousePosition(new Vector3(20, 10, 0));
        EngineHost.Step();
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void RotateWithStickTurnsToTheFixedAngleTheMouseOrTheStick()
    {
        EngineHost.Reset();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        var (go, _, _) = Player();
        var rotate = go.AddComponent<RotateWithStick>();
        rotate.Transform = go.transform;
        rotate.Axis = go.GetComponent<Axis>();
        // With LerpT 1 each ExecuteAction lands exactly on its target angle, as the three-decimal
        // asserts require.
        rotate.LerpT = 1f;
        rotate.OverwriteStick = true;
        rotate.Zrotation = 45f;
        go.SetActive(true);

        // OverwriteStick makes the fixed Zrotation of 45 win over any input.
        rotate.ExecuteAction();
        Assert.Equal(45f, go.transform.eulerAngles.z, 3);
        rotate.OverwriteStick = false;
        // The mouse at the right screen edge, level with the centre, selects the Keyboard scheme
        // and gives a z angle of 90.
        Input.SetMousePosition(new Vector3(Screen.width, Screen.height / 2f, 0));
        EngineHost.Step();
        rotate.ExecuteAction();
        Assert.Equal(ControlOption.Keyboard, ControlScheme.Instance.ControlOption);
        Assert.Equal(90f, go.transform.eulerAngles.z, 3);
        // A stick pushed fully up selects the Controller scheme and gives 180, so mouse and stick
        // aims share one angle convention.
        Input.SetAxis("Vertical", 1f);
        EngineHost.Step();
        rotate.ExecuteAction();
        Assert.Equal(ControlOption.Controller, ControlScheme.Instance.ControlOption);
        Assert.Equal(180f, go.transform.eulerAngles.z, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ControlSchemeChangedFiresOnSwitchesToItsOptionAndAtStartWhenAsked()
    {
        EngineHost.Reset();
        var healths = new List<Health>();
        // Two triggers without the start check (Controller, Keyboard) and one Keyboard trigger
        // with it. The list order matches the asserted arrays.
        foreach (var (option, atStart) in new[] { (ControlOption.Controller, false), (ControlOption.Keyboard, false), (ControlOption.Keyboard, true) })
        {
            var (go, health, hit) = Player();
            var trigger = Trigger<ControlSchemeChanged>(go, hit);
            trigger.ControlOption = option;
            trigger.CheckOnBeginning = atStart;
            go.SetActive(true);
            healths.Add(health);
        }

        // After two idle frames only the trigger with CheckOnBeginning has fired (third 99), so
        // the scheme starts as Keyboard.
        EngineHost.Step(2);
        Assert.Equal(new float[] { 100, 100, 99 }, healths.ConvertAll(h => h.CurrentLife));
        // Deflecting the stick switches to Controller, and only that trigger fires, once over
        // three frames (first 99).
        Input.SetAxis("Horizontal", 1f);
        EngineHost.Step(3);
        Assert.Equal(new float[] { 99, 100, 99 }, healths.ConvertAll(h => h.CurrentLife));
        // W switches back to Keyboard, so both Keyboard triggers fire once (99, 98). Then
        // JoystickButton0 with the stick centred switches to Controller again (first 98).
        Input.SetKey(KeyCode.W, true);
        EngineHost.Step(2);
        Input.SetKey(KeyCode.W, false);
        Input.SetAxis("Horizontal", 0f);
        Input.SetKey(KeyCode.JoystickButton0, true);
        EngineHost.Step(2);
        Assert.Equal(new float[] { 98, 99, 98 }, healths.ConvertAll(h => h.CurrentLife));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DashVibrationIsNotClearedByBoostUntilItStops()
    {
        EngineHost.Reset();
        // Cleared so that entries left by earlier tests cannot satisfy the asserts.
        GamePad.Vibration.Clear();
        var (go, _, _) = Player();
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        var boost = go.AddComponent<Boost>();
        boost.Rigidbody2D = body;
        boost.Axis = go.GetComponent<Axis>();
        boost.DragSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        var dash = go.AddComponent<Dash>();
        dash.Rigidbody2D = body;
        dash.Axis = boost.Axis;
        dash.ParticleMaskingPercentage = go.AddComponent<ParticleMaskingPercentage>();
        dash.DashMultiplactor = 10;
        // A short dash, 0.05 s, so both time checks below fall after its movement stop.
        dash.StopMovementAfter = 0.05f;
        go.SetActive(true);
        Input.SetAxis("Horizontal", 1f);
        EngineHost.Step();

        // At 0.12 s the pad still reports (0.7, 0.7) even though Boost runs on the same body. By
        // about 0.22 s it has been set back to zero.
        dash.ExecuteAction();
        EngineHost.StepSeconds(0.12f);
        Assert.Equal((0.7f, 0.7f), GamePad.Vibration[PlayerIndex.One]);
        EngineHost.StepSeconds(0.1f);
        Assert.Equal((0f, 0f), GamePad.Vibration[PlayerIndex.One]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void VibrateGamePadStartsAfterItsDelayAndStopsAtItsImportanceAfterAbort()
    {
        EngineHost.Reset();
        // Cleared so that the missing-key check below reflects only this component.
        GamePad.Vibration.Clear();
        var go = new GameObject("Pad");
        go.SetActive(false);
        var vibrate = go.AddComponent<VibrateGamePad>();
        vibrate.DelayStart = 0.1f;
        vibrate.AbortAfter = 0.2f;
        vibrate.LeftAmount = 0.3f;
        vibrate.Importance = 1;
        go.SetActive(true);
        vibrate.ExecuteAction();

        // At 0.05 s, inside the 0.1 s start delay, nothing has been sent to player one. By 0.15 s
        // the pad reports 0.3 left and 0.5 right.
        EngineHost.StepSeconds(0.05f);
        Assert.False(GamePad.Vibration.ContainsKey(PlayerIndex.One));
        EngineHost.StepSeconds(0.1f);
        Assert.Equal((0.3f, 0.5f), GamePad.Vibration[PlayerIndex.One]);
        // A direct zero request through the extension does not replace the running vibration, as
        // the next frame still shows (0.3, 0.5).
        XinputGamePadExtension.Instance.SetVibration(PlayerIndex.One, 0f, 0f);
        EngineHost.Step();
        Assert.Equal((0.3f, 0.5f), GamePad.Vibration[PlayerIndex.One]);
        // About 0.2 s later the AbortAfter time has passed and the pad is set to zero.
        EngineHost.StepSeconds(0.2f);
        Assert.Equal((0f, 0f), GamePad.Vibration[PlayerIndex.One]);
        (vibrate.DelayStart, vibrate.AbortAfter) = (-1, -1);
        vibrate.ExecuteAction();
        EngineHost.StepSeconds(0.5f);
        Assert.Equal((0.3f, 0.5f), GamePad.Vibration[PlayerIndex.One]);
        Assert.Empty(EngineHost.Errors);
    }
}

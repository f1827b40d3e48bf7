/*
 * Tests for trigger, condition and action components. Each test resets the engine, wires
 * components with Make and the short helpers G, L and A, then drives them by direct calls or by
 * stepping frames and seconds. The C actions append a mark to log, and S appends "|" after each
 * time step. The expected log strings therefore record both which actions ran and in which step
 * they ran. Where an action's effect is visible on an object, the test checks that object's state
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets;
using Assets.Scripts.UnityExtension.GameObjectExtension;
using Assets.Trigger;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityExtension.GeneralEnums;
using Xunit;
using static SceneObjects;
using static UnityEngine.EngineHost;

public class TriggersAndActionsTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with an empty log.
    /// </summary>
    private string log = "";

    /// <summary>
    /// The active flag lets a test start an object switched off.
    /// </summary>
    private static GameObject G(string name, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    /// <summary>A CallUnityEvent action that writes the mark to the log.</summary>
    private CallUnityEvent C(string mark) => Make<CallUnityEvent>(c => { c.Action = new UnityEvent(); c.Action.AddListener(() => log += mark); });

    /// <summary>Steps the time and marks the log.</summary>
    private void S(float seconds)
    {
        StepSeconds(seconds);
        log += "|";
    }

    /// <summary>
    /// A list typed as ActionBase, so different kinds of action fit in one list.
    /// </summary>
    private static List<T> L<T>(params T[] items) => items.ToList();
    private static List<ActionBase> A(params ActionBase[] items) => items.ToList();

    [Fact]
    public void BlockInputGatesTriggersAndActionsAndPickUpCoinCounts()
    {
        Reset();
        // Picking up a coin with no CoinPickUps in the scene fails and logs exactly one error.
        Assert.False(Make<PickUpCoin>().ExecuteAction());
        Assert.Single(Errors);
        var counter = Make<CoinPickUps>();
        // The trigger's condition watches the default button, while the coin's own condition
        // watches the Second button.
        var dash = Make<IsInputBlocked>();
        var second = Make<IsInputBlocked>(c => c.ButtonName = ButtonNames.Second);
        var coin = Make<PickUpCoin>(a => a.Conditions.Add(second));
        var trigger = Make<InvokeTrigger>(t => { t.Conditions = L<ConditionBase>(dash); t.ActionsToExecute = A(coin); });
        var block = Make<BlockInput>();
        block.ExecuteAction();
        trigger.ExecuteActions();
        block.StopAction();
        // The trigger runs three times under different blocking. From the other tests,
        // IsInputBlocked passes only while its button is free. Only this second run has both
        // buttons free, which gives exactly one coin.
        trigger.ExecuteActions();
        block.ButtonName = ButtonNames.Second;
        block.ExecuteAction();
        trigger.ExecuteActions();
        Assert.Equal(1, counter.PickedUpCoins);
    }

    [Fact]
    public void AwakeEnableActivateAndFixedUpdateTriggersFireAtTheirMoments()
    {
        Reset();
        var action = C("a");
        var go = G("Triggers", false);
        go.AddComponent<OnAwake>().ActionsToExecute = A(action);
        go.AddComponent<OnEnabled>().ActionsToExecute = A(action);
        go.AddComponent<OnActivate>().ActionsToExecute = A(action);
        // Activating fires Awake, Enable and Activate, giving "aaa".
        go.SetActive(true);
        Make<FixedUpdateTrigger>(t => t.ActionsToExecute = A(C("f")));
        // 0.1 s gives five "f" marks, which matches a fixed step of 0.02 s.
        StepSeconds(0.1f);
        go.SetActive(false);
        // Activating again fires only the Enable and Activate triggers, giving "aa", because Awake
        // runs once.
        go.SetActive(true);
        Step();
        Assert.Equal("aaafffffaa", log);
    }

    [Fact]
    public void ConditionTriggersRunOnEdgesContinuouslyReversedAndOnce()
    {
        Reset();
        var gate = Make<IsInputBlocked>();
        var reverse = Make<InvertAction>(i => i.ActionToInvert = C("s"));
        var trigger = Make<ConditionTrigger>(t => { t.TriggerConditions = L<ConditionBase>(gate); t.ActionsToExecute = A(C("r"), reverse); t.ExecuteStop = true; });
        // This trigger's "o" appears only once, even though its condition holds for many frames.
        Make<AreAllConditionsFullfilled>(t => { t.Conditions = L<ConditionBase>(gate); t.ActionsToExecute = A(C("o")); });
        Step(3);
        gate.IsBlocked = true;
        Step(3);
        // With ContinuesCalls the trigger runs its actions every frame while the condition holds;
        // the log ends with "rr" from the last two frames.
        trigger.ContinuesCalls = true;
        Step(2);
        gate.IsBlocked = false;
        Step(2);
        Assert.Equal("rosssrr", log);
    }

    [Fact]
    public void NotifyChangeTriggerFiresOnPropertyChangedAndRejectsOtherBehaviours()
    {
        Reset();
        var model = Make<LevelFinishedViewModel>(m => m.Text = Make<Text>());
        // RunOnStart gives the first "n" on the first frame. The property change gives the second.
        var trigger = Make<NotifyChangeTrigger>(t => { t.INotifyChangedBehaviour = model; t.RunOnStart = true; t.ActionsToExecute = A(C("n")); });
        Step();
        model.LevelText = "Level Complete";
        UnityEngine.Object.Destroy(trigger.gameObject);
        // Destroy takes effect only at the frame, so after this Step the next change logs nothing.
        Step();
        model.LevelText = "Next";
        Assert.Equal("nn", log);
        Assert.Empty(Errors);
        // A behaviour that does not implement INotifyPropertyChanged is rejected with an error
        // that names that interface.
        Make<NotifyChangeTrigger>(t => t.INotifyChangedBehaviour = Make<CoinPickUps>());
        Step();
        Assert.Contains(Errors, e => e.Contains("INotifyPropertyChanged"));
    }

    [Fact]
    public void EventActionTriggersRelayTheWrappedResult()
    {
        Reset();
        var gate = Make<IsInputBlocked>();
        var inner = C("i");
        inner.Conditions.Add(gate);
        var relay = Make<EventActionBase>(e => e.ActionBaseToExecute = inner);
        Make<EventActionTriggerBase>(t => { t.EventActionBase = relay; t.ExecuteOnSuccess = true; t.ActionsToExecute = A(C("S")); });
        Make<EventActionTriggerBase>(t => { t.EventActionBase = relay; t.ExecuteOnFailure = true; t.ActionsToExecute = A(C("F")); });
        Make<EventActionTriggerBase>(t => { t.EventActionBase = relay; t.ExecuteOnStopFailure = true; t.ActionsToExecute = A(C("P")); });
        // With the gate free the wrapped action runs ("i") and the success trigger fires ("S").
        relay.ExecuteAction();
        gate.IsBlocked = true;
        // Once the gate is blocked the wrapped action fails ("F"), and stopping it fails too
        // ("P").
        relay.ExecuteAction();
        relay.StopAction();
        Assert.Equal("iSFP", log);
    }

    [Fact]
    public void AllGameObjectsDestroyedFiresOnceDestroyedOrInactive()
    {
        Reset();
        GameObject a = G("A"), b = G("B", false);
        Make<AllGameObjectsDestroyed>(t => { t.GameObjects = L(a, b); t.ActionsToExecute = A(C("d")); });
        // Destroy is deferred, so the object still exists until the next frame.
        Make<DestroyGameObject>(d => d.GameObjectToDestroy = a).ExecuteAction();
        Assert.True(a != null);
        Step();
        // The trigger does not fire in the same frame that the object disappears.
        Assert.True(a == null && log == "");
        Step(2);
        // The inactive B counts as gone, and after two more frames the trigger fires exactly once.
        Assert.Equal("d", log);
    }

    [Fact]
    public void CombinatorsAlternateInvertStopAndOrderEvents()
    {
        Reset();
        var door = G("Door");
        var disable = Make<DisableGameObject>(d => d.GameObjectToDisable = door);
        var alternate = Make<AlernateAction>(a => { a.ActionToAlternate = disable; a.StartWithExecute = true; });
        var invert = Make<InvertAction>(a => a.ActionToInvert = disable);
        var trigger = Make<InvokeTrigger>(t => { t.TriggerExecutionType = TriggerExecutionType.StopActions; t.ActionsToExecute = A(disable); });
        var steps = new Action[] { () => alternate.ExecuteAction(), () => alternate.ExecuteAction(), () => invert.StopAction(), () => invert.ExecuteAction(), () => trigger.InvertedExecutionTypeExecute(), () => trigger.ExecuteActions() };
        // The trace of door.activeSelf goes as follows. The alternate action executes first
        // (false) and then stops (true). Invert's stop executes the disable (false) and its
        // execute stops it (true). The inverted StopActions type executes (false) and
        // ExecuteActions stops (true).
        Assert.Equal(L(false, true, false, true, false, true), steps.Select(s => { s(); return door.activeSelf; }).ToList());

        var events = Make<AlternateActions>(a => { a.FirstAction = new UnityEvent(); a.SecondAction = new UnityEvent(); });
        events.FirstAction.AddListener(() => log += "1");
        events.SecondAction.AddListener(() => log += "2");
        // Runs SecondAction before FirstAction, adding "21".
        var ordered = Make<OrderedEvents>(o => o.Events = L(events.SecondAction, events.FirstAction));
        var once = C("c");
        once.ExecuteOnlyOnce = true;
        // The sequence adds "1" and "2" from the alternation, "21" from the ordered events, and
        // one "c", because the second run of once does nothing.
        foreach (var action in A(events, events, ordered, once, once))
        {
            action.ExecuteAction();
        }
        // After two runs the current action is back to the first one, so switching it makes the
        // next run add "2".
        events.ChangeCurrentAction();
        events.ExecuteAction();
        Assert.Equal("1221c2", log);
    }

    [Fact]
    public void InvokeActionBaseDelaysRepeatsWaitsFramesAndCancelsOnDisable()
    {
        Reset();
        var invoke = Make<InvokeActionBase>(i => { i.ActionBaseToInvoke = C("i"); i.AdditionalActionsToInvoke = A(C("+")); i.InSeconds = 0.5f; });
        var action = (ActionBase)invoke;
        action.ExecuteAction();
        // 0.45 s is short of the 0.5 s delay, so only "|" is logged. The next 0.1 s passes it,
        // giving "i+|".
        S(0.45f);
        S(0.1f);
        invoke.Repeating = true;
        invoke.InSeconds = 0f;
        invoke.RepeatRate = 0.25f;
        action.ExecuteAction();
        // With no delay and a 0.25 s rate, 0.6 s covers runs at 0, 0.25 and 0.5, so "i+" appears
        // three times.
        S(0.6f);
        invoke.gameObject.SetActive(false);
        // Turning off the GameObject cancels the repeating invoke, so a whole second logs only
        // "|".
        S(1f);
        invoke.gameObject.SetActive(true);
        invoke.UseCourutine = true;
        invoke.NumberOfFramesToWait = 2;
        action.ExecuteAction();
        S(1f / 60);
        // In coroutine mode the action waits two frames. The first 1/60 s step logs only "|", and
        // the second logs "i+|".
        S(1f / 60);
        Assert.Equal("|i+|i+i+i+|||i+|", log);
    }

    [Fact]
    public void InvokeActionsBaseDrawsTheFirstDelayAndCancelsOnDisable()
    {
        Reset();
        // The null entry sits in the list next to the real action. The first delay is drawn
        // between 1 and 2 s.
        var invoke = Make<InvokeActionsBase>(i => { i.ActionsToInvoke = A(C("i"), null); i.Randomize = true; i.MinSeconds = 1f; i.MaxSeconds = 2f; i.Repeating = true; i.RepeatRate = 5f; });
        ((ActionBase)invoke).ExecuteAction();
        S(0.98f);
        // 0.98 s is below the 1 s minimum. A total of 2.02 s passes the 2 s maximum, so exactly
        // one "i" is logged.
        S(1.04f);
        invoke.enabled = false;
        // Disabling the component stops the repeats, even though 6 s exceeds the 5 s rate.
        S(6f);
        Assert.Equal("|i||", log);
    }

    [Fact]
    public void ExecuteActionsByTagAndByType()
    {
        Reset();
        C("t").gameObject.tag = "Switch";
        C("x");
        // The chained assignment gives byTag's own object the Switch tag as well.
        var byTag = Make<ExecuteActionsInGameObject>(e => e.GameObjectTag = e.gameObject.tag = "Switch");
        byTag.ExecuteAction();
        byTag.GameObjectTag = "";
        // With an empty tag the action reports failure. Only the tagged action's "t" is ever
        // logged, and the untagged "x" never appears.
        Assert.False(byTag.ExecuteAction());
        Assert.Equal("t", log);

        GameObject a = G("A"), b = G("B");
        Make<DisableGameObject>(d => d.GameObjectToDisable = a);
        Make<DisableGameObject>(d => d.GameObjectToDisable = b);
        var byType = Make<ExecuteActionsOfType>(e => e.TypeName = typeof(DisableGameObject).FullName);
        // Runs every DisableGameObject in the scene, and StopAction then reverses them all.
        byType.ExecuteAction();
        Assert.False(a.activeSelf || b.activeSelf);
        byType.StopAction();
        Assert.True(a.activeSelf && b.activeSelf);
    }

    [Fact]
    public void DisableActionsSwitchObjectsByTagAlternatelyAndComponents()
    {
        Reset();
        GameObject door = G("Door"), wall = G("Wall");
        wall.tag = "Wall";
        var alternate = Make<DisableGameObject>(d => { d.GameObjectToDisable = door; d.Alternate = true; d.GameObjectTag = "Wall"; });
        // The first run switches off both the door and every object tagged Wall. The second run,
        // because of Alternate, turns the door back on.
        alternate.ExecuteAction();
        Assert.False(door.activeSelf || wall.activeSelf);
        alternate.ExecuteAction();
        Assert.True(door.activeSelf);

        var sprite = Make<SpriteRenderer>();
        var life = sprite.gameObject.AddComponent<LifeTime>();
        var disable = Make<Disable>(d => { d.RenderersToDisable = L<Renderer>(sprite); d.MonoBehavioursToDisable = L<Behaviour>(life); });
        disable.ExecuteAction();
        Assert.False(sprite.enabled || life.enabled);
        disable.StopAction();
        Assert.True(sprite.enabled && life.enabled);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsTheObjectAcrossASceneLoad()
    {
        Reset();
        SceneManager.SetBuildScenes("Assets/Scenes/A.unity", "Assets/Scenes/B.unity");
        GameObject kept = G("Music"), other = G("Level");
        Make<DontDestroyOnLoad>(d => d.GameObject = kept).ExecuteAction();
        SceneManager.LoadScene("B");
        Step();
        // The scene load destroys every object except the one marked to be kept.
        Assert.True(SceneManager.GetActiveScene().name == "B" && kept != null && other == null);
    }

    [Fact]
    public void InstantiatePrefabLoadsFromResourcesUnderTheParent()
    {
        Reset();
        RegisterPrefab("Prefabs/Bullet", G("Bullet"));
        var gun = G("Gun");
        gun.transform.position = new Vector3(1, 2, 0);
        gun.transform.rotation = Quaternion.Euler(0, 0, 90);
        // The bullet is made from the registered resource as a child of the gun, and it copies the
        // gun's rotation because of SetRotationToParent.
        Make<InstantiatePrefab>(i => { i.PrefabName = "Prefabs/Bullet"; i.Parent = gun; i.SetRotationToParent = true; }).ExecuteAction();
        var bullet = gun.transform.GetChild(0);
        Assert.StartsWith("Bullet", bullet.name);
        Assert.Equal(gun.transform.position, bullet.position);
        // Compared to two decimal places to absorb rounding in the Euler conversion.
        Assert.Equal(90f, bullet.eulerAngles.z, 2);
    }

    [Fact]
    public void SwitchGameObjectsActivatesTheNextInTurn()
    {
        Reset();
        var objects = L(G("A", false), G("B"), G("C", false));
        var switcher = Make<SwitchGameObjects>(s => s.GO = objects);
        Step();
        // Starting from B, each run activates the next object and wraps around: C, then A, then B,
        // with exactly one active each time.
        var active = Enumerable.Range(0, 3).Select(i => switcher.ExecuteAction() ? objects.Single(o => o.activeSelf).name : "");
        Assert.Equal("CAB", string.Concat(active));
    }

    [Fact]
    public void SetAcitveOnceShowsTheObjectOnlyTheFirstTime()
    {
        Reset();
        // A fresh data folder means the HintShown pref is not yet set.
        SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        GameObject first = G("Hint", false), second = G("Hint2", false);
        Make<SetAcitveOnce>(s => { s.GameObject = first; s.PlayerPref = "HintShown"; });
        Step();
        Make<SetAcitveOnce>(s => { s.GameObject = second; s.PlayerPref = "HintShown"; });
        StepSeconds(0.2f);
        // The first object shows and records the pref, so the second object with the same pref
        // stays hidden.
        Assert.True(first.activeSelf && !second.activeSelf);
    }

    [Fact]
    public void HideOrShowObjectActsAtItsTiming()
    {
        Reset();
        var onAwake = Make<HideOrShowObject>(h => h.ActionTiming = ActionTiming.OnAwake);
        var onStart = Make<HideOrShowObject>(h => h.ActionTiming = ActionTiming.OnStart);
        // The OnAwake object hides while Make activates it, and the OnStart object hides only on
        // the first frame.
        Assert.True(!onAwake.gameObject.activeSelf && onStart.gameObject.activeSelf);
        Step();
        Assert.False(onStart.gameObject.activeSelf);
    }

    [Fact]
    public void SetTextPositionAndColours()
    {
        Reset();
        var text = Make<Text>();
        Make<SetText>(s => { s.Text = text; s.TextToSet = "Go"; }).ExecuteAction();
        GameObject mover = G("Mover"), spot = G("Spot");
        spot.transform.position = new Vector3(3, 4, 0);
        Make<SetPosition>(s => { s.GameObjectToChangePosition = mover; s.GameObjectToGetPosition = spot; }).ExecuteAction();
        var sprite = Make<SpriteRenderer>();
        Make<SetSpriteColor>(s => { s.SpriteRenderers = L(sprite); s.Color = Color.red; }).ExecuteAction();
        Assert.Equal(("Go", spot.transform.position, Color.red), (text.text, mover.transform.position, sprite.color));

        text.color = Color.blue;
        var ui = Make<SetUIColor>(s => { s.UIElements = L<Graphic>(text); s.Color = Color.green; });
        ui.ExecuteAction();
        Assert.Equal(Color.green, text.color);
        // StopAction restores the colour the text had before, not a default.
        ui.StopAction();
        Assert.Equal(Color.blue, text.color);
    }

    [Fact]
    public void CursorFrameRateQuitAndProcessActions()
    {
        Reset();
        Make<ShowCursor>(s => s.Visible = false).ExecuteAction();
        var hide = Make<HideCursor>();
        // ShowCursor with Visible false hides the cursor. HideCursor's StopAction then shows it
        // again.
        hide.StopAction();
        Assert.True(Cursor.visible);
        hide.ExecuteAction();
        Assert.False(Cursor.visible);
        Make<SetFPS>(s => s.FPS = 30).ExecuteAction();
        // A target frame rate is set with vSync turned off.
        Assert.Equal((0, 30), (QualitySettings.vSyncCount, Application.targetFrameRate));
        Make<Quit>().ExecuteAction();
        Assert.True(QuitRequested);
        // The Unix "true" command exits successfully, so starting it reports success.
        Assert.True(Make<ProcessStart>(p => p.ProcessName = "true").ExecuteAction());
    }

    [Fact]
    public void SetTimeScaleSlowsTheGameAndRestores()
    {
        Reset();
        var slow = Make<SetTimeScale>(s => { s.TimeScale = 0.5f; s.AlternateStartStop = true; });
        slow.ExecuteAction();
        // At half speed, one stepped second advances game time by 0.5.
        StepSeconds(1f);
        Assert.Equal(0.5f, Time.time, 3);
        // The second run of the alternating action restores a time scale of 1.
        slow.ExecuteAction();
        Assert.Equal(1f, Time.timeScale);
        var dash = Make<SetTimeScale>(s => { s.GlobalTimeToSet = SetTimeScale.GlobalTimes.DashTime; s.StartingTimeScale = 0.8f; });
        dash.ExecuteAction();
        Assert.Equal(0.45f, Time.timeScale);
        // Stopping falls back to StartingTimeScale, or to 1 once UseGlobalStartingTime is set.
        dash.StopAction();
        Assert.Equal(0.8f, Time.timeScale);
        dash.UseGlobalStartingTime = true;
        dash.StopAction();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OverriteInSecondsLifeTimeAndCheckCollisions()
    {
        Reset();
        var one = Make<InvokeActionBase>();
        var many = Make<InvokeActionsBase>();
        var overwrite = Make<OverriteInSeconds>(o => o.Overwrite = true);
        var life = Make<LifeTime>();
        Step();
        // After one frame both invoke components have OverrideInSeconds set, and the component's
        // own Overwrite flag is expected to be cleared.
        Assert.True(one.OverrideInSeconds && many.OverrideInSeconds && !overwrite.Overwrite);
        StepSeconds(1f);
        Assert.Equal(1f, life.LifeTimeValue, 3);
        life.enabled = false;
        // Re-enabling LifeTime resets its count to zero.
        life.enabled = true;
        Assert.Equal(0f, life.LifeTimeValue);

        Make<BoxCollider2D>();
        Make<BoxCollider2D>().transform.position = new Vector3(0.5f, 0, 0);
        // The first two boxes overlap, since they sit 0.5 apart and a default box is 1 unit wide.
        // The third is far away at x = 9.
        Make<BoxCollider2D>().transform.position = new Vector3(9, 0, 0);
        Make<CheckCollisions>().ExecuteAction();
        Assert.Equal((2, 3), (Logs.Count(l => l == "Found bug"), Logs.Count(l => l == "Duplicate")));
    }

    [Fact]
    public void RegexInputValidatorRunsSuccessOrError()
    {
        Reset();
        var field = Make<InputField>();
        var validator = Make<RegexInputValidator>(v =>
        {
            v.InputField = field;
            v.RegexExpression = "[a-z]+";
            v.Success = Make<InvokeTrigger>(t => t.ActionsToExecute = A(C("s")));
            v.Error = Make<InvokeTrigger>(t => t.ActionsToExecute = A(C("e")));
        });
        void Check(string input, bool completely)
        {
            field.text = input;
            validator.MatchesCompletly = completely;
            validator.ExecuteAction();
        }
        // "wisp" matches fully and logs "s". "wisp42", the empty string and "42" each log "e"
        // under a full match. "wisp42" passes a partial match, giving "s".
        Check("wisp", true);
        Check("wisp42", true);
        Check("", true);
        Check("42", true);
        Check("wisp42", false);
        // With no Error trigger, a failed check logs nothing and raises no error.
        validator.Error = null;
        Check("", true);
        Assert.Equal("seees", log);
        Assert.Empty(Errors);
    }
}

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

public class TriggersAndActionsTests
{
    /// <summary>Builds a component on its own inactive object, sets its fields and activates it.</summary>
    private static T Make<T>(Action<T> set = null, string name = "Object") where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        set?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    private static CallUnityEvent Counter(Action call, string name = "Object")
    {
        return Make<CallUnityEvent>(c => { c.Action = new UnityEvent(); c.Action.AddListener(() => call()); }, name);
    }

    private static List<T> L<T>(params T[] items) => items.ToList();

    [Fact]
    public void BlockInputGatesTriggersAndActionsListingItsButton()
    {
        EngineHost.Reset();
        var counter = Make<CoinPickUps>();
        var dash = Make<IsInputBlocked>(c => c.ButtonName = ButtonNames.Dash);
        var second = Make<IsInputBlocked>(c => c.ButtonName = ButtonNames.Second);
        var coin = Make<PickUpCoin>(a => a.Conditions.Add(second));
        var trigger = Make<InvokeTrigger>(t => { t.Conditions = L<ConditionBase>(dash); t.ActionsToExecute = L<ActionBase>(coin); });
        var block = Make<BlockInput>(b => b.ButtonName = ButtonNames.Dash);

        block.ExecuteAction();
        trigger.ExecuteActions();
        Assert.Equal(0, counter.PickedUpCoins);
        block.StopAction();
        trigger.ExecuteActions();
        Assert.Equal(1, counter.PickedUpCoins);
        block.ButtonName = ButtonNames.Second;
        block.ExecuteAction();
        trigger.ExecuteActions();
        Assert.False(coin.ExecuteAction());
        Assert.Equal(1, counter.PickedUpCoins);
    }

    [Fact]
    public void PickUpCoinCountsAndReportsAMissingCounter()
    {
        EngineHost.Reset();
        var coin = Make<PickUpCoin>();
        Assert.False(coin.ExecuteAction());
        Assert.Single(EngineHost.Errors);
        var counter = Make<CoinPickUps>();
        Assert.True(coin.ExecuteAction());
        Assert.Equal(1, counter.PickedUpCoins);
    }

    [Fact]
    public void AwakeEnableActivateAndFixedUpdateTriggersFireAtTheirMoments()
    {
        EngineHost.Reset();
        int runs = 0, fixedRuns = 0;
        var action = Counter(() => runs++);
        var go = new GameObject("Triggers");
        go.SetActive(false);
        go.AddComponent<OnAwake>().ActionsToExecute = L<ActionBase>(action);
        go.AddComponent<OnEnabled>().ActionsToExecute = L<ActionBase>(action);
        go.AddComponent<OnActivate>().ActionsToExecute = L<ActionBase>(action);
        Make<FixedUpdateTrigger>(t => t.ActionsToExecute = L<ActionBase>(Counter(() => fixedRuns++)));
        go.SetActive(true);
        Assert.Equal(2, runs);
        EngineHost.StepSeconds(0.1f);
        Assert.Equal(3, runs);
        Assert.Equal(5, fixedRuns);
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(4, runs);
        EngineHost.Step();
        Assert.Equal(5, runs);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ConditionTriggerRunsOnEdgesOrContinuouslyAndReverses()
    {
        EngineHost.Reset();
        int runs = 0, stops = 0;
        var gate = Make<IsInputBlocked>();
        var onStop = Make<InvertAction>(i => i.ActionToInvert = Counter(() => stops++));
        var trigger = Make<ConditionTrigger>(t =>
        {
            t.TriggerConditions = L<ConditionBase>(gate);
            t.ActionsToExecute = L<ActionBase>(Counter(() => runs++), onStop);
            t.ExecuteStop = true;
        });
        EngineHost.Step(3);
        Assert.Equal((1, 0), (runs, stops));
        gate.IsBlocked = true;
        EngineHost.Step(3);
        Assert.Equal((1, 1), (runs, stops));
        trigger.ContinuesCalls = true;
        EngineHost.Step(2);
        gate.IsBlocked = false;
        EngineHost.Step(2);
        Assert.Equal((3, 3), (runs, stops));
    }

    [Fact]
    public void AreAllConditionsFullfilledFiresOnceWhenTheConditionsHold()
    {
        EngineHost.Reset();
        int runs = 0;
        var gate = Make<IsInputBlocked>(g => g.IsBlocked = true);
        Make<AreAllConditionsFullfilled>(t => { t.Conditions = L<ConditionBase>(gate); t.ActionsToExecute = L<ActionBase>(Counter(() => runs++)); });
        EngineHost.Step(2);
        Assert.Equal(0, runs);
        gate.IsBlocked = false;
        EngineHost.Step(2);
        gate.IsBlocked = true;
        EngineHost.Step();
        gate.IsBlocked = false;
        EngineHost.Step();
        Assert.Equal(1, runs);
    }

    [Fact]
    public void NotifyChangeTriggerFiresOnPropertyChangedAndRejectsOtherBehaviours()
    {
        EngineHost.Reset();
        int runs = 0;
        var model = Make<LevelFinishedViewModel>(m => m.Text = Make<Text>());
        Make<NotifyChangeTrigger>(t => { t.INotifyChangedBehaviour = model; t.RunOnStart = true; t.ActionsToExecute = L<ActionBase>(Counter(() => runs++)); });
        EngineHost.Step();
        Assert.Equal(1, runs);
        model.LevelText = "Level Complete";
        Assert.Equal(2, runs);
        Assert.Empty(EngineHost.Errors);

        Make<NotifyChangeTrigger>(t => t.INotifyChangedBehaviour = Make<CoinPickUps>());
        EngineHost.Step();
        Assert.Contains(EngineHost.Errors, e => e.Contains("INotifyPropertyChanged"));
    }

    [Fact]
    public void EventActionTriggersRelayTheWrappedResult()
    {
        EngineHost.Reset();
        int success = 0, failure = 0, stopFailure = 0;
        var gate = Make<IsInputBlocked>();
        var inner = Counter(() => { });
        inner.Conditions.Add(gate);
        var relay = Make<EventActionBase>(e => e.ActionBaseToExecute = inner);
        Make<EventActionTriggerBase>(t => { t.EventActionBase = relay; t.ExecuteOnSuccess = true; t.ActionsToExecute = L<ActionBase>(Counter(() => success++)); });
        Make<EventActionTriggerBase>(t => { t.EventActionBase = relay; t.ExecuteOnFailure = true; t.ActionsToExecute = L<ActionBase>(Counter(() => failure++)); });
        Make<EventActionTriggerBase>(t => { t.EventActionBase = relay; t.ExecuteOnStopFailure = true; t.ActionsToExecute = L<ActionBase>(Counter(() => stopFailure++)); });

        Assert.True(relay.ExecuteAction());
        gate.IsBlocked = true;
        Assert.False(relay.ExecuteAction());
        relay.StopAction();
        Assert.Equal((1, 1, 1), (success, failure, stopFailure));
    }

    [Fact]
    public void AllGameObjectsDestroyedFiresOnceAllAreDestroyedOrInactive()
    {
        EngineHost.Reset();
        int runs = 0;
        GameObject a = new GameObject("A"), b = new GameObject("B");
        Make<AllGameObjectsDestroyed>(t => { t.GameObjects = L(a, b); t.ActionsToExecute = L<ActionBase>(Counter(() => runs++)); });
        var destroy = Make<DestroyGameObject>(d => d.GameObjectToDestroy = a);
        b.SetActive(false);
        destroy.ExecuteAction();
        Assert.True(a != null);
        EngineHost.Step();
        Assert.True(a == null);
        Assert.Equal(0, runs);
        EngineHost.Step(2);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void StopActionsTypeStopsAndInvertedExecuteReverses()
    {
        EngineHost.Reset();
        var door = new GameObject("Door");
        door.SetActive(false);
        var trigger = Make<InvokeTrigger>(t =>
        {
            t.TriggerExecutionType = TriggerExecutionType.StopActions;
            t.ActionsToExecute = L<ActionBase>(Make<DisableGameObject>(d => d.GameObjectToDisable = door));
        });
        trigger.ExecuteActions();
        Assert.True(door.activeSelf);
        trigger.InvertedExecutionTypeExecute();
        Assert.False(door.activeSelf);
    }

    [Fact]
    public void AlternatingAndInvertingCombinators()
    {
        EngineHost.Reset();
        var door = new GameObject("Door");
        var disable = Make<DisableGameObject>(d => d.GameObjectToDisable = door);
        var alternate = Make<AlernateAction>(a => { a.ActionToAlternate = disable; a.StartWithExecute = true; });
        var states = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            alternate.ExecuteAction();
            states.Add(door.activeSelf);
        }
        Assert.Equal(L(false, true, false), states);

        var invert = Make<InvertAction>(a => a.ActionToInvert = disable);
        invert.ExecuteAction();
        Assert.True(door.activeSelf);
        invert.StopAction();
        Assert.False(door.activeSelf);

        var log = "";
        var events = Make<AlternateActions>(a => { a.FirstAction = new UnityEvent(); a.SecondAction = new UnityEvent(); });
        events.FirstAction.AddListener(() => log += "1");
        events.SecondAction.AddListener(() => log += "2");
        events.ExecuteAction();
        events.ExecuteAction();
        events.ChangeCurrentAction();
        events.ExecuteAction();
        Assert.Equal("122", log);
    }

    [Fact]
    public void InvokeActionBaseDelaysRepeatsWaitsFramesAndCancelsOnDisable()
    {
        EngineHost.Reset();
        int runs = 0, extra = 0;
        var invoke = Make<InvokeActionBase>(i =>
        {
            i.ActionBaseToInvoke = Counter(() => runs++);
            i.AdditionalActionsToInvoke = L<ActionBase>(Counter(() => extra++));
            i.InSeconds = 0.5f;
        });
        ((ActionBase)invoke).ExecuteAction();
        EngineHost.StepSeconds(0.45f);
        Assert.Equal(0, runs);
        EngineHost.StepSeconds(0.1f);
        Assert.Equal((1, 1), (runs, extra));

        invoke.Repeating = true;
        invoke.InSeconds = 0f;
        invoke.RepeatRate = 0.25f;
        ((ActionBase)invoke).ExecuteAction();
        EngineHost.StepSeconds(0.6f);
        Assert.Equal(4, runs);
        invoke.gameObject.SetActive(false);
        EngineHost.StepSeconds(1f);
        Assert.Equal(4, runs);

        invoke.gameObject.SetActive(true);
        invoke.UseCourutine = true;
        invoke.NumberOfFramesToWait = 2;
        ((ActionBase)invoke).ExecuteAction();
        EngineHost.Step();
        Assert.Equal(4, runs);
        EngineHost.Step();
        Assert.Equal(5, runs);
    }

    [Fact]
    public void InvokeActionsBaseDrawsTheFirstDelayAndCancelsOnDisable()
    {
        EngineHost.Reset();
        int runs = 0;
        var invoke = Make<InvokeActionsBase>(i =>
        {
            i.ActionsToInvoke = L<ActionBase>(Counter(() => runs++), null);
            i.Randomize = true;
            i.MinSeconds = 1f;
            i.MaxSeconds = 2f;
            i.Repeating = true;
            i.RepeatRate = 5f;
        });
        ((ActionBase)invoke).ExecuteAction();
        EngineHost.StepSeconds(0.98f);
        Assert.Equal(0, runs);
        EngineHost.StepSeconds(1.04f);
        Assert.Equal(1, runs);
        invoke.enabled = false;
        EngineHost.StepSeconds(6f);
        Assert.Equal(1, runs);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OrderedEventsAndCallUnityEventInvokeTheirEvents()
    {
        EngineHost.Reset();
        var log = "";
        var ordered = Make<OrderedEvents>(o => o.Events = L(new UnityEvent(), new UnityEvent()));
        ordered.Events[0].AddListener(() => log += "a");
        ordered.Events[1].AddListener(() => log += "b");
        ordered.ExecuteAction();
        var once = Counter(() => log += "c");
        once.ExecuteOnlyOnce = true;
        once.ExecuteAction();
        Assert.True(once.ExecuteAction());
        Assert.Equal("abc", log);
    }

    [Fact]
    public void ExecuteActionsByTagAndByType()
    {
        EngineHost.Reset();
        int runs = 0;
        Counter(() => runs++, "Tagged").gameObject.tag = "Switch";
        Counter(() => runs += 10);
        var byTag = Make<ExecuteActionsInGameObject>(e => e.GameObjectTag = "Switch");
        Assert.True(byTag.ExecuteAction());
        Assert.Equal(1, runs);
        byTag.GameObjectTag = "";
        Assert.False(byTag.ExecuteAction());

        GameObject a = new GameObject("A"), b = new GameObject("B");
        Make<DisableGameObject>(d => d.GameObjectToDisable = a);
        Make<DisableGameObject>(d => d.GameObjectToDisable = b);
        var byType = Make<ExecuteActionsOfType>(e => e.TypeName = typeof(DisableGameObject).FullName);
        byType.ExecuteAction();
        Assert.False(a.activeSelf || b.activeSelf);
        byType.StopAction();
        Assert.True(a.activeSelf && b.activeSelf);
    }

    [Fact]
    public void DisableActionsSwitchObjectsAndComponents()
    {
        EngineHost.Reset();
        GameObject door = new GameObject("Door"), wall = new GameObject("Wall");
        wall.tag = "Wall";
        var alternate = Make<DisableGameObject>(d => { d.GameObjectToDisable = door; d.Alternate = true; });
        alternate.ExecuteAction();
        Assert.False(door.activeSelf);
        alternate.ExecuteAction();
        Assert.True(door.activeSelf);
        Make<DisableGameObject>(d => d.GameObjectTag = "Wall").ExecuteAction();
        Assert.False(wall.activeSelf);

        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        var box = sprite.gameObject.AddComponent<BoxCollider2D>();
        var behaviour = sprite.gameObject.AddComponent<LifeTime>();
        var disable = Make<Disable>(d => { d.SpriteRenderers = L(sprite); d.Collider2Ds = L<Collider2D>(box); d.MonoBehavioursToDisable = L<Behaviour>(behaviour); });
        disable.ExecuteAction();
        Assert.False(sprite.enabled || box.enabled || behaviour.enabled);
        disable.StopAction();
        Assert.True(sprite.enabled && box.enabled && behaviour.enabled);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsTheObjectAcrossASceneLoad()
    {
        EngineHost.Reset();
        SceneManager.SetBuildScenes("Assets/Scenes/A.unity", "Assets/Scenes/B.unity");
        GameObject kept = new GameObject("Music"), other = new GameObject("Level");
        Make<DontDestroyOnLoad>(d => d.GameObject = kept).ExecuteAction();
        SceneManager.LoadScene("B");
        EngineHost.Step();
        Assert.Equal("B", SceneManager.GetActiveScene().name);
        Assert.True(kept != null && other == null);
    }

    [Fact]
    public void InstantiatePrefabLoadsFromResourcesUnderTheParent()
    {
        EngineHost.Reset();
        var prefab = new GameObject("Bullet");
        prefab.transform.position = new Vector3(5, 5, 0);
        EngineHost.RegisterPrefab("Prefabs/Bullet", prefab);
        var parent = new GameObject("Gun");
        parent.transform.position = new Vector3(1, 2, 0);
        parent.transform.rotation = Quaternion.Euler(0, 0, 90);
        Make<InstantiatePrefab>(i => { i.PrefabName = "Prefabs/Bullet"; i.Parent = parent; i.SetRotationToParent = true; }).ExecuteAction();
        var bullet = parent.transform.GetChild(0);
        Assert.StartsWith("Bullet", bullet.name);
        Assert.Equal(parent.transform.position, bullet.position);
        Assert.Equal(90f, bullet.eulerAngles.z, 2);
    }

    [Fact]
    public void SwitchGameObjectsActivatesTheNextInTurn()
    {
        EngineHost.Reset();
        var objects = L(new GameObject("A"), new GameObject("B"), new GameObject("C"));
        objects[0].SetActive(false);
        objects[2].SetActive(false);
        var switcher = Make<SwitchGameObjects>(s => s.GO = objects);
        EngineHost.Step();
        var active = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            switcher.ExecuteAction();
            active.Add(string.Concat(objects.Where(o => o.activeSelf).Select(o => o.name)));
        }
        Assert.Equal(L("C", "A", "B"), active);
    }

    [Fact]
    public void SetAcitveOnceShowsTheObjectOnlyTheFirstTime()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        GameObject first = new GameObject("Hint"), second = new GameObject("Hint2");
        first.SetActive(false);
        second.SetActive(false);
        Make<SetAcitveOnce>(s => { s.GameObject = first; s.PlayerPref = "HintShown"; });
        EngineHost.Step();
        Make<SetAcitveOnce>(s => { s.GameObject = second; s.PlayerPref = "HintShown"; });
        EngineHost.StepSeconds(0.2f);
        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);
    }

    [Fact]
    public void HideOrShowObjectActsAtItsTiming()
    {
        EngineHost.Reset();
        var onAwake = Make<HideOrShowObject>(h => h.ActionTiming = ActionTiming.OnAwake);
        var onStart = Make<HideOrShowObject>(h => h.ActionTiming = ActionTiming.OnStart);
        Assert.False(onAwake.gameObject.activeSelf);
        Assert.True(onStart.gameObject.activeSelf);
        EngineHost.Step();
        Assert.False(onStart.gameObject.activeSelf);
        onStart.HideObject = false;
        onStart.HideOrShow();
        Assert.True(onStart.gameObject.activeSelf);
    }

    [Fact]
    public void SetTextPositionAndColours()
    {
        EngineHost.Reset();
        var text = Make<Text>();
        Make<SetText>(s => { s.Text = text; s.TextToSet = "Go"; }).ExecuteAction();
        Assert.Equal("Go", text.text);

        GameObject mover = new GameObject("Mover"), spot = new GameObject("Spot");
        spot.transform.position = new Vector3(3, 4, 0);
        Make<SetPosition>(s => { s.GameObjectToChangePosition = mover; s.GameObjectToGetPosition = spot; }).ExecuteAction();
        Assert.Equal(spot.transform.position, mover.transform.position);

        var sprite = Make<SpriteRenderer>();
        Make<SetSpriteColor>(s => { s.SpriteRenderers = L(sprite); s.Color = Color.red; }).ExecuteAction();
        Assert.Equal(Color.red, sprite.color);

        text.color = Color.blue;
        var ui = Make<SetUIColor>(s => { s.UIElements = L<Graphic>(text); s.Color = Color.green; });
        ui.ExecuteAction();
        Assert.Equal(Color.green, text.color);
        ui.StopAction();
        Assert.Equal(Color.blue, text.color);
    }

    [Fact]
    public void CursorFrameRateAndQuitActions()
    {
        EngineHost.Reset();
        Make<ShowCursor>(s => s.Visible = false).ExecuteAction();
        Assert.False(Cursor.visible);
        var hide = Make<HideCursor>();
        hide.StopAction();
        Assert.True(Cursor.visible);
        hide.ExecuteAction();
        Assert.False(Cursor.visible);

        Make<SetFPS>(s => s.FPS = 30).ExecuteAction();
        Assert.Equal((0, 30), (QualitySettings.vSyncCount, Application.targetFrameRate));
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = -1;

        Make<Quit>().ExecuteAction();
        Assert.True(EngineHost.QuitRequested);
        Assert.True(Make<ProcessStart>(p => p.ProcessName = "true").ExecuteAction());
    }

    [Fact]
    public void SetTimeScaleSlowsTheGameAndRestores()
    {
        EngineHost.Reset();
        var slow = Make<SetTimeScale>(s => { s.TimeScale = 0.5f; s.AlternateStartStop = true; });
        slow.ExecuteAction();
        EngineHost.StepSeconds(1f);
        Assert.Equal(0.5f, Time.time, 3);
        slow.ExecuteAction();
        Assert.Equal(1f, Time.timeScale);

        var dash = Make<SetTimeScale>(s => { s.GlobalTimeToSet = SetTimeScale.GlobalTimes.DashTime; s.StartingTimeScale = 0.8f; });
        dash.ExecuteAction();
        Assert.Equal(0.45f, Time.timeScale);
        dash.StopAction();
        Assert.Equal(0.8f, Time.timeScale);
        dash.UseGlobalStartingTime = true;
        dash.StopAction();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OverriteInSecondsLifeTimeAndCheckCollisions()
    {
        EngineHost.Reset();
        var one = Make<InvokeActionBase>();
        var many = Make<InvokeActionsBase>();
        var overwrite = Make<OverriteInSeconds>(o => o.Overwrite = true);
        EngineHost.Step();
        Assert.True(one.OverrideInSeconds && many.OverrideInSeconds && !overwrite.Overwrite);

        var life = Make<LifeTime>();
        EngineHost.Step();
        EngineHost.StepSeconds(1f);
        Assert.Equal(1f, life.LifeTimeValue, 2);
        life.enabled = false;
        life.enabled = true;
        Assert.Equal(0f, life.LifeTimeValue);

        Make<BoxCollider2D>();
        Make<BoxCollider2D>().transform.position = new Vector3(0.5f, 0, 0);
        Make<BoxCollider2D>().transform.position = new Vector3(9, 0, 0);
        Make<CheckCollisions>().ExecuteAction();
        Assert.Equal(2, EngineHost.Logs.Count(l => l == "Found bug"));
        Assert.Equal(3, EngineHost.Logs.Count(l => l == "Duplicate"));
    }

    [Fact]
    public void RegexInputValidatorRunsSuccessOrError()
    {
        EngineHost.Reset();
        string log = "";
        var field = Make<InputField>();
        var validator = Make<RegexInputValidator>(v =>
        {
            v.InputField = field;
            v.RegexExpression = "[a-z]+";
            v.MatchesCompletly = true;
            v.Success = Make<InvokeTrigger>(t => t.ActionsToExecute = L<ActionBase>(Counter(() => log += "s")));
            v.Error = Make<InvokeTrigger>(t => t.ActionsToExecute = L<ActionBase>(Counter(() => log += "e")));
        });
        foreach (var input in new[] { "wisp", "wisp42", "", "42" })
        {
            field.text = input;
            validator.ExecuteAction();
        }
        validator.MatchesCompletly = false;
        field.text = "wisp42";
        validator.ExecuteAction();
        Assert.Equal("seees", log);

        validator.Error = null;
        field.text = "";
        Assert.True(validator.ExecuteAction());
        Assert.Empty(EngineHost.Errors);
    }
}

/*
 * Runs the game without an editor. It registers a scene-load handler that builds the menu for
 * build index 0 and the level for levelPath. It then loads scene 0, presses Submit to pick the
 * level, and holds the stick right with one dash, stepping half a second at a time. The loop ends
 * when the LevelFinished handler sets finishTime or when 30 s pass. The static fields link Main to
 * the scene builders: both builders read levelPath, and the loop reads the wisp that BuildLevel
 * creates. At the end it prints the result, the ghost size, the saved files and the host's errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameLibrary;
using GameLibrary.WillGlowTheWisp;
using Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the Unity host's part and no more. It loads the first scene, creates each scene's objects
/// with the game's own components as the scene files would, feeds the pad's input, runs frames and prints what
/// happened. An optional argument names the level's scene path.
/// </summary>
public static class Program
{
    private const string DefaultLevel = "Assets/Scenes/The Beginning/Level1.unity";
    private const float TimeLimit = 30;

    private static string levelPath;
    private static GameObject wisp;
    /// <summary>
    /// A value of -1 means the goal is not reached yet. The LevelFinished handler added in
    /// BuildLevel replaces it with the level time, which ends the loop.
    /// </summary>
    private static float finishTime = -1;

    public static void Main(string[] args)
    {
        levelPath = args.Length > 0 ? args[0] : DefaultLevel;
        EngineHost.Reset();
        // Saves land in this folder, and the file listing at the end walks it.
        var dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "wisp-example");
        EngineHost.SetPersistentDataPath(dataPath);
        // A server that is already set is kept; otherwise the local address is used.
        UrlHelper.Server = UrlHelper.Server ?? "127.0.0.1:9080";
        // This is subscribed before LoadScene(0) so that the menu's own load is seen. A scene that
        // is neither index 0 nor levelPath gets no objects.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("Scene loaded: {0}", scene.path);
            if (scene.buildIndex == 0)
            {
                BuildMenu();
            }
            else if (scene.path == levelPath)
            {
                BuildLevel();
            }
        };

        SceneManager.LoadScene(0);
        // One step lets the menu's components run, so Player.CurrentPlayer is available for the
        // next line.
        EngineHost.Step();
        var saved = Player.CurrentPlayer.GetLevel(levelPath);
        // BestTime is divided by 1000 for display, so a value of 12340 prints as 12.34 s.
        Console.WriteLine("Profile '{0}' loaded; saved best time for this level: {1}", Player.CurrentPlayer.PlayerName, saved != null && saved.Finished ? saved.BestTime / 1000f + " s" : "none");

        // The player presses Submit on the menu: the level is chosen and loaded.
        Press("Submit");
        EngineHost.Step();
        // A wrong path leaves the game on the menu, where wisp was never created. The run stops
        // here instead of reading it.
        if (SceneManager.GetActiveScene().path != levelPath)
        {
            Console.WriteLine("The level {0} is not in the build's scenes.", levelPath);
            return;
        }

        // The stick is held toward the goal; one dash early on.
        Input.SetAxis("Horizontal", 1);
        EngineHost.StepSeconds(0.5f);
        // The table maps GameButtons.Dash to the input name that the dash trigger polls.
        Press(ButtonInputTriggerBase.ButtonsToButtonName[GameButtons.Dash]);
        // Each pass advances 0.5 s of game time, so the 30 s limit allows at most about 59 passes.
        while (finishTime < 0 && Time.timeSinceLevelLoad < TimeLimit)
        {
            EngineHost.StepSeconds(0.5f);
            Console.WriteLine("t={0,5:0.0}s  wisp at ({1,6:0.00}, {2,5:0.00})", Time.timeSinceLevelLoad, wisp.transform.position.x, wisp.transform.position.y);
        }

        Input.SetAxis("Horizontal", 0);
        if (finishTime < 0)
        {
            Console.WriteLine("The wisp did not reach the goal within {0} s.", TimeLimit);
            return;
        }

        // Gives the goal's follow-up work game time and then real time before the profile and the
        // save folder are read.
        EngineHost.StepSeconds(1.5f);
        Thread.Sleep(300);
        var level = Player.CurrentPlayer.CurrentLevel;
        Console.WriteLine("Level finished in {0:0.00} s with {1} stars; best time {2:0.00} s", finishTime, Player.CurrentPlayer.CurrentStars, level.BestTime / 1000f);
        Console.WriteLine("Ghost recorded: {0} positions", Player.CurrentPlayer.CurrentlyRecordingGhostSession.GhostRecording.PlayerPositions.Count);
        foreach (var file in Directory.GetFiles(dataPath, "*", SearchOption.AllDirectories).OrderBy(x => x))
        {
            Console.WriteLine("Saved: {0}", file);
        }

        foreach (var error in EngineHost.Errors)
        {
            Console.WriteLine("Error: {0}", error);
        }
    }

    /// <summary>
    /// The button is held down for exactly one step, so ButtonDown triggers see a single press.
    /// </summary>
    private static void Press(string button)
    {
        Input.SetButton(button, true);
        EngineHost.Step();
        Input.SetButton(button, false);
    }

    /// <summary>
    /// The first scene: the profile, translations, menu view model and the play button.
    /// </summary>
    private static void BuildMenu()
    {
        // The object stays inactive while its components are configured, so their Awake and
        // OnEnable run with every field already set once SetActive(true) is called.
        var menu = new GameObject("Menu");
        menu.SetActive(false);
        menu.AddComponent<Localizer>();
        menu.AddComponent<MainViewModel>();
        var profile = menu.AddComponent<LoadDefaultPlayer>();
        // Loads the profile when the menu becomes active.
        menu.AddComponent<OnAwake>().ActionsToExecute = new List<ActionBase> { profile };

        var select = menu.AddComponent<LevelSelection>();
        select.LevelName = levelPath;
        var load = menu.AddComponent<LoadLevel>();
        load.LevelSelectedByplayer = true;
        var play = menu.AddComponent<ButtonInputTriggerBase>();
        play.ButtonName = "Submit";
        play.InputMethod = InputMethod.ButtonDown;
        // LevelSelection stores the level first, and then LoadLevel loads the selected one.
        play.ActionsToExecute = new List<ActionBase> { select, load };
        menu.SetActive(true);
        MainViewModel.Instance.View = View.LevelSelection;
        Console.WriteLine("Control scheme: {0}", ControlScheme.Instance.ControlOption);
    }

    /// <summary>
    /// The level: the wisp at the start, the ghost recorder, and the goal 40 units to the right.
    /// </summary>
    private static void BuildLevel()
    {
        wisp = new GameObject("Wisp");
        wisp.SetActive(false);
        wisp.tag = "Player";
        var body = wisp.AddComponent<Rigidbody2D>();
        // With no gravity, only Boost and Dash move the wisp, so it stays near y=0 on its way to
        // the goal at (40, 0).
        body.gravityScale = 0;
        wisp.AddComponent<CircleCollider2D>().radius = 0.5f;
        var axis = wisp.AddComponent<Axis>();
        axis.XAxisName = "Horizontal";
        axis.YAxisName = "Vertical";
        var boost = wisp.AddComponent<Boost>();
        boost.Rigidbody2D = body;
        boost.Axis = axis;
        boost.ForceMultiplicator = 10;
        boost.MaxDrag = 1;
        boost.DragSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        var stick = wisp.AddComponent<AxisTrigger>();
        stick.IsTriggerEnabled = true;
        stick.ActionsToExecute = new List<ActionBase> { boost };
        var dash = wisp.AddComponent<Dash>();
        dash.Rigidbody2D = body;
        dash.Axis = axis;
        dash.ParticleMaskingPercentage = wisp.AddComponent<ParticleMaskingPercentage>();
        dash.DashMultiplactor = 20;
        dash.AfterDashMultiplactor = 2;
        dash.StopMovementAfter = 0.3f;
        dash.AbilityCooldown = 1;
        var dashButton = wisp.AddComponent<ButtonInputTriggerBase>();
        dashButton.ButtonToUse = GameButtons.Dash;
        dashButton.InputMethod = InputMethod.ButtonDown;
        dashButton.ActionsToExecute = new List<ActionBase> { dash };
        var health = wisp.AddComponent<Health>();
        health.MaxLife = 1;
        var dying = wisp.AddComponent<Dying>();
        dying.Healt = health;
        dying.IsPlayerTrigger = true;
        dying.ActionsToExecute = new List<ActionBase>();
        wisp.SetActive(true);

        var recorder = new GameObject("GhostRecorder");
        recorder.SetActive(false);
        var record = recorder.AddComponent<RecordGhostInformation>();
        record.DeltaTime = 0.1f;
        recorder.AddComponent<OnAwake>().ActionsToExecute = new List<ActionBase> { record };
        recorder.SetActive(true);

        var goal = new GameObject("Goal");
        goal.SetActive(false);
        goal.transform.position = new Vector3(40, 0, 0);
        var goalCollider = goal.AddComponent<CircleCollider2D>();
        goalCollider.radius = 1;
        goalCollider.isTrigger = true;
        var stars = goal.AddComponent<AddStars>();
        stars.TimesForStars = new List<float> { 20, 10 };
        var saveGhost = goal.AddComponent<SaveGhostSession>();
        saveGhost.SaveLocal = true;
        var finished = goal.AddComponent<CallUnityEvent>();
        finished.Action = new UnityEvent();
        // InvokeLevelFinished raises the event that the handler added at the end of BuildLevel
        // listens to.
        finished.Action.AddListener(GameEvents.Instance.InvokeLevelFinished);
        // Keeps the finish event to a single firing even if the wisp touches the goal again.
        finished.ExecuteOnlyOnce = true;
        var onGoal = goal.AddComponent<OnCollision>();
        // Only the wisp's layer counts. For example, layer 0 gives a mask of 1.
        onGoal.LayerMask = 1 << wisp.layer;
        // The finish event is the last action, so finishTime is set after the highscore, stars,
        // local save and ghost actions in the list.
        onGoal.ActionsToExecute = new List<ActionBase> { goal.AddComponent<UpdateHighscore>(), stars, goal.AddComponent<SaveHighscoreLocal>(), saveGhost, finished };
        goal.SetActive(true);

        // Records the level time at the moment of finishing; this handler is added each time the
        // level scene is built.
        GameEvents.Instance.LevelFinished += () => finishTime = Time.timeSinceLevelLoad;
    }
}

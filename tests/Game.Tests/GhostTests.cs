/*
 * Tests ghost races: recording the player's positions and actions, saving them to the current
 * level, choosing a stored ghost by the player's preference, switching it from a drop-down,
 * challenge ghosts, and replaying recorded actions. Fresh gives each test its own temporary save
 * folder, registers the ghost prefabs and loads player Anna in Level1, so saves never leak from
 * one test into another. Race writes a file of four finished runs for that level and returns the
 * ghost objects still inactive, so each test can add its own parts before they start. Ghost finds
 * spawned ghosts by name prefix, and most tests end by requiring an empty error list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.ViewModel;
using GameLibrary.LanvoFenCommunication.DataObjects;
using GameLibrary.Persistence;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityExtension.Persistence;
using Xunit;
using static SceneObjects;

public class GhostTests
{
    private const string Level1 = "Assets/Scenes/The Beginning/Level1.unity";

    [Fact]
    public void RecordedRunIsSavedAndTheGhostFollowsItFromTheElapsedTime()
    {
        Fresh();
        var wisp = new GameObject("Wisp");
        wisp.tag = "Player";
        // Recording samples every 0.1 s while the wisp moves 0.05 per frame; raising LevelFinished
        // at frame 59 stops it, so the remaining 120 frames add no samples and the count stays at
        // 20 or 21.
        Make<RecordGhostInformation>(a => a.DeltaTime = 0.1f).ExecuteAction();
        for (int frame = 0; frame < 180; frame++)
        {
            wisp.transform.position = new Vector3(frame * 0.05f, 1, 0);
            EngineHost.Step();
            if (frame == 59)
            {
                GameEvents.Instance.InvokeLevelFinished();
            }
        }

        Assert.InRange(Player.CurrentPlayer.CurrentlyRecordingGhostSession.GhostRecording.PlayerPositions.Count, 20, 21);
        Make<SaveGhostSession>(a => a.FileName = "Run").ExecuteAction();

        // With the preference Me, playing the saved Run loads Level1 and uses this player's own
        // recording.
        Player.CurrentPlayer.PreferedGhostPlayer = "Me";
        Make<PlayGhostSession>(a => a.FileName = "Run").ExecuteAction();
        EngineHost.Step();
        Assert.Equal(Level1, SceneManager.GetActiveScene().path);
        var start = Make<StartGhost>();
        // StartGhost starts 1 s into the level, and the ghost is expected to start from the
        // elapsed time rather than from the first sample; 1.2 s later the recording has run out
        // and the ghost is gone.
        EngineHost.StepSeconds(1);
        start.ExecuteAction();
        EngineHost.StepSeconds(0.2f);

        Assert.InRange(Ghost("BlueGhost").transform.position.x, 2.8f, 3.4f);
        Assert.Equal(1, Ghost("BlueGhost").transform.position.y, 3);
        EngineHost.StepSeconds(1.2f);
        Assert.Null(Ghost("BlueGhost"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData("None", null)]
    [InlineData("Next best", "Carl")]
    [InlineData("Next best friend", "Bob")]
    [InlineData("Me", "Anna")]
    [InlineData("Dave", "Dave")]
    public void StoredGhostIsChosenByThePlayersPreference(string preference, string expected)
    {
        Fresh();
        Player.CurrentPlayer.PreferedGhostPlayer = preference;
        var label = new GameObject("Label").AddComponent<Text>();
        var view = new GameObject("YouVsThem");
        int afterSetting = 0;
        var race = Race(() => afterSetting++);
        var youVsThem = race.AddComponent<YouVsThemViewModel>();
        youVsThem.YouVsThemTextElement = label;
        youVsThem.ViewParentGameObject = view;
        race.SetActive(true);

        // The session is set between 0.4 s and 0.6 s after activation, and AfterSettingData fires
        // exactly once.
        EngineHost.StepSeconds(0.4f);
        Assert.Equal(0, afterSetting);
        EngineHost.StepSeconds(0.2f);
        Assert.Equal(1, afterSetting);
        // The expected names follow from the data Race writes: Carl's 25000 is the nearest
        // BestTime below Anna's 30000, Bob is the only friend, Me means Anna's own run, Dave is
        // named directly, and None chooses nothing.
        Assert.Equal(expected, Player.CurrentPlayer.GhostSession?.GhostRecording.AvatarName);
        Assert.Equal(expected != null, view.activeSelf);
        Assert.True(expected == null || label.text == "Anna vs " + expected);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChoosingAFriendInTheDropDownSavesThePreferenceAndRestartsTheGhost()
    {
        Fresh();
        var race = Race(null);
        race.SetActive(true);
        var menu = new GameObject("Menu");
        menu.SetActive(false);
        var dropDown = menu.AddComponent<Dropdown>();
        var viewModel = menu.AddComponent<GhostDropDownViewModel>();
        viewModel.GhostDropDown = dropDown;
        // The listener routes a change of value to UpdatePreferedPlayer, so setting value below
        // exercises the full path.
        dropDown.onValueChanged.AddListener(_ => viewModel.UpdatePreferedPlayer());
        menu.SetActive(true);
        EngineHost.Step();
        Assert.Equal(new[] { "None", "Next best", "Next best friend", "Me", "Bobby" }, dropDown.options.Select(x => x.text));
        Assert.Null(Player.CurrentPlayer.GhostSession);

        // Index 4 is the friend entry Bobby; choosing it sets Bob's session, spawns BobGhost and
        // saves the preference, which reloading Anna shows with both the name and the display
        // name.
        dropDown.value = 4;

        Assert.Equal("Bob", Player.CurrentPlayer.GhostSession.GhostRecording.AvatarName);
        Assert.NotNull(Ghost("BobGhost"));
        Player.Load("Anna");
        Assert.Equal("Bob", Player.CurrentPlayer.PreferedGhostPlayer);
        Assert.Equal("Bobby", Player.CurrentPlayer.PreferedGhostPlayerDisplayName);
    }

    [Fact]
    public void ChallengeGhostKillsThePlayerWhenItFinishesFirstAndGhostsStopOnDeathOrFinish()
    {
        Fresh();
        var wisp = new GameObject("Wisp");
        wisp.SetActive(false);
        wisp.tag = "Player";
        var health = wisp.AddComponent<Health>();
        health.MaxLife = 1;
        wisp.SetActive(true);
        // Session A has only 3 positions 0.1 s apart, so the ghost finishes within 0.5 s and kills
        // the one-life player.
        var challenge = Make<StartGhost>(a => a.ChallengeXmlString = Session("A", 3));
        EngineHost.Step();
        challenge.ExecuteAction();
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(0, health.CurrentLife);

        var dying = Make<StartGhost>(a => a.ChallengeXmlString = Session("B", 20));
        EngineHost.Step();
        dying.ExecuteAction();
        EngineHost.StepSeconds(0.3f);
        GameEvents.Instance.InvokePlayerDied();
        // B's position is taken right after PlayerDied; it must not change over the later steps,
        // so death freezes the ghost, while LevelFinished removes ghost C.
        var stopped = Ghost("BGhost").transform.position;
        var finishing = Make<StartGhost>(a => a.ChallengeXmlString = Session("C", 20));
        EngineHost.Step();
        finishing.ExecuteAction();
        EngineHost.StepSeconds(0.3f);
        GameEvents.Instance.InvokeLevelFinished();
        EngineHost.Step();

        Assert.Equal(stopped, Ghost("BGhost").transform.position);
        Assert.Null(Ghost("CGhost"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RecordedActionIsReplayedAtItsTimesWithItsDirection()
    {
        Fresh();
        var recorded = Wisp(new Vector2(1, 0.5f), ActionMode.Record);
        Make<RecordGhostInformation>(a => a.DeltaTime = 0.1f).ExecuteAction();
        EngineHost.StepSeconds(0.5f);
        recorded.ExecuteAction();
        EngineHost.Step(3);
        // The recording holds three entries and then one with StopAction set; the first starts at
        // about 0.5 s, when the action ran.
        recorded.StopAction();
        Make<SaveGhostSession>().ExecuteAction();

        var actions = ClassSerializer.Deserialize<GhostRecording>(Player.CurrentPlayer.CurrentLevel.SerializedGhostInformation).SerializedActionsCollection.Single();
        Assert.Equal(recorded.ActionGUID, actions.ActionGUID);
        Assert.Equal(new[] { false, false, false, true }, actions.SerializedRecordings.Select(x => x.StopAction));
        Assert.InRange(actions.SerializedRecordings[0].StartTime, 0.5f, 0.52f);

        SceneManager.LoadScene(Level1);
        EngineHost.Step();
        // Direction is zero and ActionMode is None, so only the playback can move this wisp: it is
        // still at rest at 0.45 s and, after 0.65 s, has the recorded direction and is moving.
        var replayed = Wisp(Vector2.zero, ActionMode.None);
        replayed.Playback(ClassSerializer.Serialize(actions));
        EngineHost.StepSeconds(0.45f);
        Assert.Equal(Vector2.zero, replayed.Boost.Rigidbody2D.velocity);
        EngineHost.StepSeconds(0.2f);

        Assert.Equal(new Vector2(1, 0.5f), replayed.Direction);
        Assert.True(replayed.Boost.Rigidbody2D.velocity.x > 0);
        // On failure, the message shows the first two logged errors.
        Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors.Take(2)));
    }

    private static BoostActionBase Wisp(Vector2 direction, ActionMode mode)
    {
        // Built inactive so Boost, Axis and the action are wired before they enable.
        var wisp = new GameObject("Wisp");
        wisp.SetActive(false);
        wisp.tag = "Player";
        var body = wisp.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        var boost = wisp.AddComponent<Boost>();
        boost.Rigidbody2D = body;
        boost.Axis = wisp.AddComponent<Axis>();
        boost.Axis.XAxisName = "Horizontal";
        boost.Axis.YAxisName = "Vertical";
        boost.ForceMultiplicator = 10;
        boost.MaxDrag = 1;
        boost.DragSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        var action = wisp.AddComponent<BoostActionBase>();
        action.Boost = boost;
        action.Direction = direction;
        action.NumberOfTimesToBoost = 2;
        action.ActionMode = mode;
        wisp.SetActive(true);
        return action;
    }

    /// <summary>The race objects of a level scene (inactive): the ghost choice and the ghost, with
    /// a GhosData file of four finished runs for player Anna, whose friend is Bob.</summary>
    private static GameObject Race(UnityAction afterSetting)
    {
        Player.CurrentPlayer.Friends.Add(new User { Name = "Bob", DisplayNameYouTuber = "Bobby" });
        var collection = new LevelInformationCollection();
        foreach (var (name, time) in new[] { ("Anna", 30000), ("Carl", 25000), ("Bob", 20000), ("Dave", 10000) })
        {
            collection.LevelInformations.Add(new LevelInformation
            {
                Path = Level1,
                UserName = new User { Name = name },
                BestTime = time,
                Finished = true,
                SerializedGhostInformation = ClassSerializer.Serialize(new GhostRecording(name, "Level1", 0.1f)),
            });
        }

        GameSaveManager.SaveToPath(collection, GameSaveManager.GetPath(typeof(LevelInformationCollection), "Anna/" + Level1 + "GhosData"));
        var race = new GameObject("Race");
        race.SetActive(false);
        var set = race.AddComponent<SetCurrentGhostSession>();
        set.AfterSettingData = new UnityEvent();
        set.AfterSettingData.AddListener(afterSetting ?? (() => { }));
        race.AddComponent<StartGhost>();
        return race;
    }

    private static string Session(string avatar, int positions)
    {
        var recording = new GhostRecording(avatar, "Level1", 0.1f);
        // Positions x = 1..positions along the x axis, one per 0.1 s, so positions / 10 gives the
        // run's length in seconds.
        recording.PlayerPositions.AddRange(Enumerable.Range(1, positions).Select(x => new Vector3(x, 0, 0)));
        return ClassSerializer.Serialize(new GhostSession { SceneName = "Level1", GhostRecording = recording });
    }

    private static GameObject Ghost(string name)
    {
        // Matching by prefix also finds spawned copies whose names carry a suffix; the result is
        // null when nothing matches.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(x => x.gameObject).FirstOrDefault(x => x.name.StartsWith(name));
    }

    /// <summary>Player Anna in a fresh save folder, with Level1 selected and loaded.</summary>
    private static void Fresh()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        foreach (var name in new[] { "Prefabs/Avatars/Blue", "Bob", "B", "C" })
        {
            // The prefab path is name plus Ghost and the object is the last path segment plus
            // Ghost, so "Prefabs/Avatars/Blue" gives "Prefabs/Avatars/BlueGhost" spawning
            // "BlueGhost".
            EngineHost.RegisterPrefab(name + "Ghost", new GameObject(name.Split('/').Last() + "Ghost"));
        }

        Player.Load("Anna");
        Player.CurrentPlayer.CurrentSelectedLevel = Level1;
        SceneManager.LoadScene(Level1);
        EngineHost.Step();
    }
}

/*
 * Tests player progress: profiles, terms, level loading, statistics and highscores. Saved data
 * goes to a fresh temporary persistent-data folder for each test. Fresh resets the EngineHost,
 * points persistence at that folder and loads a player. Player.Load is then called again to prove
 * that data survived a restart. LoadWith runs a LoadLevel, steps one frame and returns the active
 * scene path. Finish builds a level-finished trigger chain and fires it after a set amount of
 * simulated time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityExtension.Persistence;
using Xunit;
using static SceneObjects;

public class ProgressTests
{
    private const string Level1 = "Assets/Scenes/The Beginning/Level1.unity";
    private const string Level2 = "Assets/Scenes/The Beginning/Level2.unity";
    private const string Level13 = "Assets/Scenes/World 2/Level13.unity";

    [Fact]
    public void ProfileIsSavedAndFoundAgainAfterARestart()
    {
        Fresh("Anna");
        // A new profile starts with 62 unfinished levels and the Blue avatar.
        Assert.Equal(62, Player.CurrentPlayer.Levels.Count(x => !x.Finished));
        Assert.Equal("Prefabs/Avatars/Blue", Player.CurrentPlayer.SelectedAvatar);
        Make<SetPlayerAvatar>(a => a.PlayerAvatarName = "Prefabs/Avatars/Red").ExecuteAction();
        Player.CurrentPlayer.AddOrUpdateLevel(Level1, 3, true);
        // A later, worse result for the same level must not lower the stored stars or clear its
        // finished state.
        Player.CurrentPlayer.AddOrUpdateLevel(Level1, 2, false);

        Make<LoadDefaultPlayer>().ExecuteAction();
        Assert.Equal(Player.DefaultPlayerName, Player.CurrentPlayer.PlayerName);
        // Switching to the default player and back makes the profile be read from disk again.
        Player.Load("Anna");

        var level = Player.CurrentPlayer.GetLevel(Level1);
        Assert.True(level.Finished);
        Assert.Equal(3, level.Stars);
        Assert.Equal("Prefabs/Avatars/Red", Player.CurrentPlayer.SelectedAvatar);
    }

    [Fact]
    public void TermsPanelShowsUntilThePlayerAgreedAndTheAgreementSurvivesARestart()
    {
        Fresh();
        var panel = new GameObject("Terms");
        panel.SetActive(false);
        var accept = Make<AcceptConditionsAndLoadLevelAfterwards>(a =>
        {
            a.LoadLevel = Make<LoadLevel>(l => l.LevelName = "Level2");
            a.TermsAndConditions = panel;
        });

        accept.ExecuteAction();
        EngineHost.Step();
        Assert.True(panel.activeSelf);
        // While the terms are not accepted, the panel is shown and no scene is loaded.
        Assert.Null(SceneManager.GetActiveScene().path);

        Make<AcceptTermsAndConditions>().ExecuteAction();
        // Reloading the player shows that the agreement was saved and is not just held in memory.
        Player.Load(Player.DefaultPlayerName);
        accept.ExecuteAction();
        EngineHost.Step();
        Assert.Equal(Level2, SceneManager.GetActiveScene().path);
    }

    [Fact]
    public void OnlineFlagIsSetAndThePlayersAvatarIsSpawnedAtItsParent()
    {
        Fresh();
        Make<SetOnline>(a => a.Online = true).ExecuteAction();
        Assert.True(Player.Online);
        // The online flag is put back so it does not carry over into later assertions.
        Player.Online = false;

        // The prefab is registered under the default avatar path, so LoadPlayerAvatar finds it for
        // the fresh player.
        EngineHost.RegisterPrefab("Prefabs/Avatars/Blue", new GameObject("Blue"));
        var spawn = new GameObject("Spawn");
        spawn.transform.position = new Vector3(3, 4, 0);
        Make<InstantiatePrefab>(a => { a.LoadPlayerAvatar = true; a.Parent = spawn; }).ExecuteAction();

        var avatar = spawn.transform.GetChild(0);
        Assert.StartsWith("Blue", avatar.name);
        // The avatar becomes a child of Parent and takes its position.
        Assert.Equal(new Vector3(3, 4, 0), avatar.position);
    }

    [Fact]
    public void LoadLevelLoadsTheSceneOfEachModeAndTheLoadedLevelBecomesCurrent()
    {
        Fresh();
        Assert.Equal(Level2, LoadWith(l => l.LevelName = "Level2"));
        Assert.Equal(Level2, Player.CurrentPlayer.CurrentLevel.Path);
        // The test expects build index 6 to load Level1.
        Assert.Equal(Level1, LoadWith(l => { l.LevelInt = 6; l.LoadAsynchron = true; }));
        Assert.Equal(Level13, LoadWith(l => { l.LevelPath = Level13; l.LoadAsynchron = true; }));
        // CurrentLevel reloads whatever level was loaded last, here Level13.
        Assert.Equal(Level13, LoadWith(l => l.CurrentLevel = true));

        Player.CurrentPlayer.AddOrUpdateLevel(Level1, 1, true);
        Assert.Equal(Level2, LoadWith(l => l.LastLevel = true));
        // NextLevel goes through the preloading scene and not straight to the next level.
        Assert.Equal("Assets/Scenes/LevelPreloading.unity", LoadWith(l => l.NextLevel = true));
        Assert.Equal("Assets/Scenes/The Beginning/Level3.unity", LoadWith(l => l.LevelSelectedByplayer = true));

        LoadWith(l => l.LevelName = "Demo5");
        LoadWith(l => l.NextLevel = true);
        // Loading NextLevel from Demo5 wraps the selected level around to Level1.
        Assert.Equal(Level1, Player.CurrentPlayer.CurrentSelectedLevel);
        Player.CurrentPlayer.Levels.ForEach(x => x.Finished = true);
        // Once every level is finished, LastLevel resolves to Demo5.
        Assert.Equal("Assets/Scenes/Demo/Demo5.unity", LoadWith(l => l.LastLevel = true));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LevelChosenInTheMenuIsLoaded()
    {
        Fresh();
        // LevelSelection stores its choice through this MainViewModel, so the object must exist
        // first.
        new GameObject("Menu").AddComponent<MainViewModel>();
        Make<LevelSelection>(a => a.LevelName = Level13).ExecuteAction();
        var load = Make<LoadLevel>();

        Make<LoadSelectedLevel>(a => a.LoadLevel = load).ExecuteAction();
        EngineHost.Step();

        Assert.Equal(Level13, SceneManager.GetActiveScene().path);
    }

    [Fact]
    public void LevelButtonsAreNumberedAndPointedAtTheirScenes()
    {
        Fresh();
        var menu = new GameObject("Menu");
        // The menu stays inactive until both buttons exist, so SelectLevel sees every child when
        // it is enabled.
        menu.SetActive(false);
        var loads = new List<LoadLevel>();
        for (int i = 0; i < 2; i++)
        {
            var button = new GameObject("Button");
            button.transform.SetParent(menu.transform);
            button.AddComponent<Button>();
            button.AddComponent<Text>();
            loads.Add(button.AddComponent<LoadLevel>());
        }

        menu.AddComponent<SelectLevel>();
        menu.SetActive(true);
        EngineHost.Step();
        Assert.Equal(new[] { "Level2", "Level3" }, menu.GetComponentsInChildren<Text>().Select(x => x.text));

        // SetLoadLevels gives each button's LoadLevel its scene. The second button is expected to
        // load Level2.
        Make<SetLoadLevels>().ExecuteAction();
        loads[1].ExecuteAction();
        EngineHost.Step();
        Assert.Equal(Level2, SceneManager.GetActiveScene().path);
    }

    [Fact]
    public void LevelStartsAreCountedAndSentToAnalytics()
    {
        Fresh();
        LoadWith(l => l.LevelName = "Level1");
        var analytics = new GameObject("Analytics").AddComponent<GoogleAnalyticsV4>();
        var track = Make<TrackSendCurrentLevelEvent>(a => a.TrackSendEvent = Make<TrackSendEvent>());

        track.ExecuteAction();
        // Each execute counts one level start, so two calls give a count of 2.
        Assert.True(track.ExecuteAction());

        Assert.Equal((Player.DefaultPlayerName, "Level1", "Level Loaded", 2L), analytics.Events.Last());
        Player.Load(Player.DefaultPlayerName);
        // The start count is also saved to the profile and survives a reload.
        Assert.Equal(2, Player.CurrentPlayer.GetLevel(Level1).TimesLevelStarted);
    }

    [Fact]
    public void FinishingALevelStoresTimeStarsAndTheLocalHighscore()
    {
        Fresh("Anna");
        var file = GameSaveManager.GetPath(typeof(LevelInformationCollection), "Anna/" + Level1 + "Highscores");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // A corrupt highscore file is planted on purpose. Finishing must cope with it and log no
        // errors.
        File.WriteAllText(file, "not a collection");

        // Against the thresholds 60, 45 and 30 seconds, the test expects 40 s to earn 3 stars and
        // 50 s to earn 2.
        var first = Finish(40);
        Assert.Equal(1, first.NewBest);
        Assert.Equal(3, Player.CurrentPlayer.CurrentStars);
        // Only the text before the first space, comma or dot is compared, so any decimal format
        // still matches "40".
        Assert.Equal("40", first.Time.text.Split(' ', ',', '.')[0]);
        var second = Finish(50);
        Assert.Equal(0, second.NewBest);
        Assert.Equal(2, Player.CurrentPlayer.CurrentStars);

        var level = Player.CurrentPlayer.GetLevel(Level1);
        // BestTime is kept in milliseconds: 40 s is 40000. The worse second run changes neither it
        // nor the stars.
        Assert.Equal(40000, level.BestTime);
        Assert.Equal(3, level.Stars);
        var helper = new LevelInformationCollectionHelper(TypeOfLevelInformations.Highscores);
        LevelInformation stored = null;
        // The highscore is written in the background, so this polls for up to 100 × 20 ms until
        // both starts are on disk.
        for (int i = 0; i < 100 && stored?.TimesLevelStarted != 2; i++)
        {
            Thread.Sleep(20);
            stored = helper.LoadLevelInformations(Level1).LevelInformations.SingleOrDefault();
        }

        Assert.Equal(level.BestTime, stored.BestTime);
        Assert.Equal("Anna", stored.UserName.Name);
        Assert.Empty(EngineHost.Errors);
        foreach (var name in new[] { "Ben", "Cid" })
        {
            helper.SaveLevelInformation(new LevelInformation { Path = Level2, UserName = new GameLibrary.LanvoFenCommunication.DataObjects.User { Name = name } }, Level2);
        }

        // Two different users saving to the same level must both be kept, and not overwrite each
        // other.
        Assert.True(SpinWait.SpinUntil(() => helper.LoadLevelInformations(Level2).LevelInformations.Count == 2, 3000));
    }

    private static (int NewBest, Text Time) Finish(float seconds)
    {
        LoadWith(l => l.LevelName = "Level1");
        // Counts a try before finishing, as a real play would.
        Player.CurrentPlayer.IncreaseTries(Level1);
        int newBest = 0;
        new GameObject("Localizer").AddComponent<Localization.Localizer>();
        var time = new GameObject("Time").AddComponent<Text>();
        var finish = new GameObject("Finish");
        // The finish object stays inactive until all its components and fields are set.
        finish.SetActive(false);
        var highscore = finish.AddComponent<UpdateHighscore>();
        highscore.OnNewHighscore = new UnityEvent();
        highscore.OnNewHighscore.AddListener(() => newBest++);
        var stars = finish.AddComponent<AddStars>();
        stars.TimesForStars = new List<float> { 60, 45, 30 };
        var times = finish.AddComponent<SetLevelTimes>();
        times.CurrentTime = time;
        var trigger = finish.AddComponent<LevelFinishedTrigger>();
        trigger.ActionsToExecute = new List<ActionBase> { highscore, stars, times, finish.AddComponent<SaveHighscoreLocal>() };
        finish.SetActive(true);
        var goal = Make<CallUnityEvent>(a => a.Action = new UnityEvent());
        goal.Action.AddListener(GameEvents.Instance.InvokeLevelFinished);

        // With half-second frames, 40 simulated seconds take 80 frames.
        EngineHost.FrameDeltaTime = 0.5f;
        EngineHost.StepSeconds(seconds);
        // Fires the level-finished event through GameEvents, which runs the trigger's actions in
        // the order listed.
        goal.ExecuteAction();
        return (newBest, time);
    }

    private static string LoadWith(Action<LoadLevel> set)
    {
        Make(set).ExecuteAction();
        // One frame lets the requested scene become the active one.
        EngineHost.Step();
        return SceneManager.GetActiveScene().path;
    }

    private static void Fresh(string player = Player.DefaultPlayerName)
    {
        EngineHost.Reset();
        // A new temporary folder for each call keeps saved profiles from leaking between tests.
        EngineHost.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        Player.Load(player);
    }
}

/*
 * Exercises the achievement features end to end on the engine host. The constructor gives each
 * test a reset host, a fresh temporary save folder, the build scenes Level1 and Challenge, a
 * loaded player named Tester and Steam marked as running. Dispose clears what the Steam and player
 * records kept. Tests build objects inactive, then activate them or call EngineHost.Step so their
 * start-up runs. They raise game events through GameEvents.Instance and read the outcome from
 * Steam's recorded achievement lists, from the rows a manager creates, or from Health points that
 * the Unlocked helper spends once per fired trigger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Localization;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityExtension.Persistence;
using Xunit;

public class AchievementsTests : IDisposable
{
    private const string Level1 = "Assets/Scenes/The Beginning/Level1.unity";
    private const string Level2 = "Assets/Scenes/The Beginning/Level2.unity";
    private const string Challenge = "Assets/Scenes/Challenges/1 - Beat The Developer 1 (1-13).unity";

    public AchievementsTests()
    {
        EngineHost.Reset();
        // A new GUID per construction keeps each test's saved player apart from other tests and
        // from earlier runs.
        EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "achievements-" + Guid.NewGuid()));
        // Level1 is listed first, and the tests expect it as the current level: the Level1 trigger
        // fires on a finish, and tracking reports Level1.
        SceneManager.SetBuildScenes(Level1, Challenge);
        Player.Load("Tester");
        // Most tests expect Steam calls to land; the invoker and store tests switch this off to
        // check what happens without Steam.
        SteamManager.Initialized = true;
    }

    public void Dispose()
    {
        // These records are static and outlive the test object, so they are cleared here;
        // otherwise granted achievements and the last overlay page would carry into the next test.
        SteamManager.Initialized = false;
        SteamUserStats.Achievements.Clear();
        SteamUserStats.StoredAchievements.Clear();
        SteamFriends.LastOverlayPage = null;
        // Undoes the ghost test's choice before the host is reset.
        Player.CurrentPlayer.PreferedGhostPlayer = null;
        EngineHost.Reset();
    }

    [Fact]
    public void ManagerUnlocksOnTheTriggerLevelShowsRowsAndFiresUnlockedTriggers()
    {
        // Created first so the rows can translate their headlines; the assertions compare against
        // Localizer.Instance.
        new GameObject("Localizer").AddComponent<Localizer>();
        var row = new GameObject("Row");
        var view = row.AddComponent<AchievementViewModel>();
        view.AchievmentText = row.AddComponent<Text>();
        view.ChallengeColor = Color.red;
        view.AchievementImage = Child(row, "Image").AddComponent<Image>();
        view.ChallengeParent = Child(row, "Challenge");
        // Hidden here so the later activeSelf check shows that the row itself switched the
        // challenge part on.
        view.ChallengeParent.SetActive(false);
        EngineHost.RegisterPrefab("AchievementRow", row);
        var go = new GameObject("Achievements");
        // Kept inactive while the manager and its triggers are set up, so nothing starts until the
        // activation below with every field in place.
        go.SetActive(false);
        var manager = go.AddComponent<AchievmentManager>();
        manager.Achievements.Add(new Achievement { HeadlineKey = "Menue.Search", PathToLevelForTrigger = Level2 });
        manager.Achievements.Add(new Achievement { HeadlineKey = "DemoHeader", PathToLevelForTrigger = Level1, AchievementType = AchievementType.Challenge, ChallengeLevelPath = Challenge });
        manager.RowPrefab = row;
        manager.RowParent = go.transform;
        var normal = Unlocked(go, AchievementType.Normal, false);
        var challenge = Unlocked(go, AchievementType.Challenge, false);
        var any = Unlocked(go, AchievementType.Normal, true);
        // Level2 is recorded before activation, and the single Menue.Search row is expected from
        // it; the Level1 challenge has no row yet.
        Player.CurrentPlayer.AddOrUpdateLevel(Level2, 3, true);
        go.SetActive(true);
        EngineHost.Step();

        var rows = go.GetComponentsInChildren<AchievementViewModel>();
        Assert.Equal(Localizer.Instance.GetTranslation("Menue.Search"), Assert.Single(rows).AchievmentText.text);
        // No trigger has fired at start: the Normal one still has all 10 points.
        Assert.Equal(10, normal.CurrentLife);

        // Two finishes while Level1 is current: the expected 9 for both the Challenge trigger and
        // the all-types trigger means each fired once, not once per finish, and the Normal
        // trigger, whose type does not match, did not fire at all.
        GameEvents.Instance.InvokeLevelFinished();
        GameEvents.Instance.InvokeLevelFinished();

        Assert.Equal(new[] { 10f, 9f, 9f }, new[] { normal.CurrentLife, challenge.CurrentLife, any.CurrentLife });
        // The newest row, last among the children, belongs to the challenge achievement: it is
        // drawn in ChallengeColor, with the image hidden and the challenge part shown.
        var shown = go.GetComponentsInChildren<AchievementViewModel>().Last();
        Assert.Equal(Localizer.Instance.GetTranslation("DemoHeader"), shown.AchievmentText.text);
        Assert.Equal(Color.red, shown.AchievmentText.color);
        Assert.False(shown.AchievementImage.gameObject.activeSelf);
        Assert.True(shown.ChallengeParent.activeSelf);

        // Holding Fire3 for two frames is expected to load the unlocked challenge's scene.
        Input.SetButton("Fire3", true);
        EngineHost.Step(2);
        Assert.Equal(Challenge, SceneManager.GetActiveScene().path);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InvokerGrantsStarChallengeAndPacifistAchievementsOnlyWhileSteamRuns()
    {
        // Five stars on the first stored level is expected to grant FiveStars as soon as an
        // invoker starts.
        Player.CurrentPlayer.Levels[0].Stars = 5;
        // All five challenge levels are marked finished, which a finish needs to grant BeatMe, as
        // the unfinished case below shows.
        foreach (var path in new[] { Challenge, "Assets/Scenes/Challenges/3 - Beat the Developer 2 (2-7).unity", "Assets/Scenes/Challenges/4 - Beat the Developer 3 (3-12).unity", "Assets/Scenes/Challenges/5 - Beat the Developer 4 (4-7).unity", "Assets/Scenes/Challenges/6 - Beat the Developer 5 (4-9).unity" })
        {
            Player.CurrentPlayer.AddOrUpdateLevel(path, 1, true);
        }

        // With Steam off, neither the invoker's start nor a finish records anything.
        SteamManager.Initialized = false;
        Invoker(true);
        GameEvents.Instance.InvokeLevelFinished();
        Assert.Empty(SteamUserStats.Achievements);

        SteamManager.Initialized = true;
        Invoker(true);
        // FiveStars is granted on start alone, before any level is finished.
        Assert.Equal(new[] { "Achievement.FiveStars" }, SteamUserStats.Achievements);
        GameEvents.Instance.InvokeLevelFinished();
        // The finish adds BeatMe and, with no enemy killed, Pacifist; the list is sorted so the
        // order of storing plays no part in the check.
        Assert.Equal(new[] { "Achievement.BeatMe", "Achievement.FiveStars", "Achievement.Pacifist" }, SteamUserStats.StoredAchievements.OrderBy(x => x));

        // From here on only new grants show up in the list.
        SteamUserStats.Achievements.Clear();
        // One unfinished challenge is expected to block BeatMe.
        Player.CurrentPlayer.GetLevel(Challenge).Finished = false;
        Invoker(true);
        // A kill before the finish rules out Pacifist. The later invoker with HasEnemies false
        // does not grant it either, and FiveStars shows up again because each new invoker grants
        // it on start.
        GameEvents.Instance.InvokeEnemyKilled();
        GameEvents.Instance.InvokeLevelFinished();
        Invoker(false);
        GameEvents.Instance.InvokeLevelFinished();
        Assert.Equal(new[] { "Achievement.FiveStars" }, SteamUserStats.Achievements);

        // Five stars on every level is expected to grant the separate 56FiveStars achievement when
        // the next invoker starts.
        Player.CurrentPlayer.Levels.ForEach(x => x.Stars = 5);
        Invoker(false);
        Assert.Contains("Achievement.56FiveStars", SteamUserStats.Achievements);
    }

    [Fact]
    public void KillingInOuterSpaceAndBeatingTheGhostGrantTheirAchievements()
    {
        var player = new GameObject("Wisp");
        // Tagged and given Health while inactive, then activated so that Health starts with its
        // full 10 points.
        player.SetActive(false);
        player.tag = "Player";
        var health = player.AddComponent<Health>();
        health.MaxLife = 10;
        player.SetActive(true);
        var border = new GameObject("Border");
        // The border measures from its own transform, and the player sits at the origin, exactly 3
        // units away.
        border.transform.position = new Vector3(3f, 0f, 0f);
        var kill = border.AddComponent<KillWhenInDistance>();
        kill.TransformToKeepDistance = border.transform;
        kill.Distance = 3f;
        kill.ExecuteAction();
        Assert.Equal(10, health.CurrentLife);
        // At Distance 3 the player, exactly 3 units away, survives; at Distance 4 it dies, so a
        // distance equal to Distance does not kill.
        kill.Distance = 4f;
        kill.ExecuteAction();
        Assert.Equal(0, health.CurrentLife);
        Assert.Equal(new[] { "Achievement.OuterSpace" }, SteamUserStats.Achievements);

        // A preferred ghost and a 20-point recording let StartGhost succeed after one frame;
        // finishing three frames later is expected to count as beating the ghost.
        Player.CurrentPlayer.PreferedGhostPlayer = "Me";
        Player.CurrentPlayer.GhostRecording = new GhostRecording("Wisp", "Level1", 0.1f) { PlayerPositions = Enumerable.Repeat(Vector3.one, 20).ToList() };
        var ghost = new GameObject("Ghost").AddComponent<StartGhost>();
        EngineHost.Step();
        Assert.True(ghost.ExecuteAction());
        EngineHost.Step(3);
        GameEvents.Instance.InvokeLevelFinished();
        Assert.Contains("Achievement.BeatTheGhost", SteamUserStats.StoredAchievements);
    }

    [Fact]
    public void StoreOpensInTheOverlayWhenSteamRunsAndOtherwiseGoesToTheSystem()
    {
        var store = new GameObject("Store").AddComponent<OpenSteamStore>();
        store.ExecuteAction();
        // With Steam running, the store page opens in the overlay; only the start of the address
        // is checked here, and the full address below.
        Assert.StartsWith("http://store.steampowered.com/app/640890/", SteamFriends.LastOverlayPage);

        // Cleared so the null check at the end shows that the second call did not use the overlay.
        SteamFriends.LastOverlayPage = null;
        SteamManager.Initialized = false;
        // Captures what is handed to the operating system; opened() returns it.
        var opened = TestSetup.RecordSystemOpener();
        Assert.True(store.ExecuteAction());
        Assert.Equal("http://store.steampowered.com/app/640890/Will_Glow_the_Wisp/", opened());
        Assert.Null(SteamFriends.LastOverlayPage);
    }

    [Fact]
    public void TrackingSendsEventsScreensSessionsAndLevelTries()
    {
        var go = new GameObject("Tracking");
        var send = go.AddComponent<TrackSendEvent>();
        var screen = go.AddComponent<TrackSendScreen>();
        // Before any GoogleAnalyticsV4 exists, the event action reports failure.
        Assert.False(send.ExecuteAction());
        var analytics = go.AddComponent<GoogleAnalyticsV4>();
        send.EventCategory = "Menu";
        send.EventAction = "Click";
        send.EventLabel = "Play";
        send.EventValue = 1;
        screen.ScreenName = "Options";
        var session = go.AddComponent<TrackStartSession>();
        var levelScreen = go.AddComponent<TrackSendCurrentLevelAsScreen>();
        // The level-based actions reuse the screen and event actions configured above.
        levelScreen.TrackSendScreen = screen;
        var levelEvent = go.AddComponent<TrackSendCurrentLevelEvent>();
        levelEvent.TrackSendEvent = send;

        Assert.True(send.ExecuteAction());
        screen.ExecuteAction();
        session.ExecuteAction();
        Assert.True(analytics.SessionRunning);
        session.StopAction();
        levelScreen.ExecuteAction();
        // Run twice: each run is expected to count one more start of Level1 for Tester, to report
        // that count as the event value (2 after the second run) and to save it.
        levelEvent.ExecuteAction();
        Assert.True(levelEvent.ExecuteAction());

        Assert.Equal(new[] { "Options", "Level1" }, analytics.Screens);
        Assert.Equal(("Menu", "Click", "Play", 1L), analytics.Events[0]);
        Assert.Equal(("Tester", "Level1", "Level Loaded", 2L), analytics.Events.Last());
        Assert.Equal((1, 1, false), (analytics.SessionsStarted, analytics.SessionsStopped, analytics.SessionRunning));
        // Read back through GameSaveManager from the save folder, so the count was persisted and
        // not just kept in memory.
        Assert.Equal(2, GameSaveManager.Load<Player>("Tester").GetLevel(Level1).TimesLevelStarted);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>An AchievmentUnlocked trigger whose action takes one life point from its own Health.</summary>
    private static Health Unlocked(GameObject parent, AchievementType type, bool allTypes)
    {
        // Named after the type, such as NormalTrigger, and parented under the achievements object,
        // so the trigger is activated along with it.
        var go = Child(parent, type + "Trigger");
        var health = go.AddComponent<Health>();
        health.MaxLife = 10;
        var damage = go.AddComponent<DealDamage>();
        damage.Amount = 1;
        damage.Health = health;
        var trigger = go.AddComponent<AchievmentUnlocked>();
        trigger.AchievmentType = type;
        // With this set, the third trigger also fires for the Challenge achievement although its
        // type is Normal.
        trigger.ExecuteOnAllTypes = allTypes;
        trigger.ActionsToExecute = new List<ActionBase> { damage };
        return health;
    }

    private static AchievmentInvoker Invoker(bool hasEnemies)
    {
        var invoker = new GameObject("Invoker").AddComponent<AchievmentInvoker>();
        invoker.HasEnemies = hasEnemies;
        // One frame lets the new invoker's start-up run, which is where FiveStars is expected to
        // be granted, before the caller checks.
        EngineHost.Step();
        return invoker;
    }
}

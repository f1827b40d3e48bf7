/*
 * Tests the online features against a local GameServer on a free loopback port: paged and filtered
 * highscores, friends and search, user updates, remember-me login, offline play, request retries
 * and ghost download. The constructor points UrlHelper at that server, seeds users and results,
 * loads player Tester and turns Player.Online on. Dispose stops the server and restores the static
 * state the constructor changed; xUnit builds a new instance for each test. Requests finish
 * asynchronously, so tests poll with Until, which steps frames until a condition holds or ten
 * seconds pass.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameLibrary;
using GameLibrary.LanvoFenCommunication.DataObjects;
using GameLibrary.Persistence;
using GameLibrary.WillGlowTheWisp;
using Localization;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityExtension.Persistence;
using Xunit;
using static SceneObjects;

public class OnlineTests : IDisposable
{
    private const string Level1 = "Assets/Scenes/The Beginning/Level1.unity";
    private readonly GameServer server;
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;

    public OnlineTests()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid()));
        // The invariant culture makes a best time print as "12.345" with a dot.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Port 0 lets the OS pick a free port. The probe is stopped before the server binds that
        // port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        this.server = new GameServer(((IPEndPoint)probe.LocalEndpoint).Port);
        probe.Stop();
        this.server.Users.AddRange(new[] { Ann, Bob, new User { Name = "joanna", DisplayNameYouTuber = "Jo" } });
        // Finished results sorted by time are Ann 12345, Bob 20000, Cat 25000 and Tester (shown as
        // Me) 30000. The extra Bob entry does not set Finished, and the expected lists never show
        // its BestTime 1000.
        this.server.Results.AddRange(new[]
        {
            Result(Bob, 20000), Result(Ann, 12345), Result(new User { Name = "Tester", DisplayNameYouTuber = "Me" }, 30000),
            Result(new User { Name = "cat", DisplayNameYouTuber = "Cat", IsYoutuber = true, Link = "ftp://cat.example" }, 25000),
            new LevelInformation { Path = Level1, UserName = Bob, BestTime = 1000 }
        });
        this.server.Start();
        // Requests from the game go to the server started above.
        UrlHelper.Server = "127.0.0.1:" + this.server.Port;
        Player.Load("Tester");
        Player.Online = true;
        // Localizer.Instance is needed for the translated texts the tests compare against.
        new GameObject("Localizer").AddComponent<Localizer>();
    }

    private static User Ann => new User { Name = "ann", DisplayNameYouTuber = "Ann", IsYoutuber = true, Link = "https://ann.example" };

    private static User Bob => new User { Name = "bob", DisplayNameYouTuber = "Bob", Link = "https://bob.example" };

    public void Dispose()
    {
        this.server.Stop();
        // Points UrlHelper away from this test's server, so later tests cannot reach it.
        UrlHelper.Server = "127.0.0.1:9";
        Player.Online = false;
        SteamManager.Initialized = false;
        SteamUtils.HostEnteredText = null;
        CultureInfo.CurrentCulture = this.culture;
        EngineHost.Reset();
    }

    [Fact]
    public void HighscoresComeFromTheServerFilteredAndPaged()
    {
        var view = Highscores(out var rows);

        // The first page of three holds Ann, Bob and Cat. Ann's 12345 is passed to the translation
        // as "12.345".
        Until(() => rows[0].Name.text == "Ann");
        Assert.Equal(new[] { "Ann", "Bob", "Cat" }, rows.Select(x => x.Name.text));
        Assert.Equal(Localizer.Instance.GetTranslation("EndLevel.Sec", "12.345"), rows[0].Value.text);
        // Only Ann's row shows a link: Bob is not marked IsYoutuber, and Cat's link is not https.
        Assert.True(rows[0].Link.gameObject.activeSelf);
        var opened = TestSetup.RecordSystemOpener();
        rows[0].Link.onClick.Invoke();
        Assert.Equal("https://ann.example", opened());
        Assert.False(rows[1].Link.gameObject.activeSelf);
        Assert.False(rows[2].Link.gameObject.activeSelf);

        view.NextStart();
        // The second page holds only the player's own result, Me. Empty rows show no name and no
        // AddFriend button.
        Until(() => rows[0].Name.text == "Me");
        Assert.Equal(string.Empty, rows[1].Name.text);
        Assert.False(rows[1].AddFriend.gameObject.activeSelf);

        view.OnlyContentCreators.isOn = true;
        view.ClearStartAndGetHighscores();
        // With the content-creator filter on, only the YouTubers Ann and Cat remain.
        Until(() => rows[1].Name.text == "Cat");
        Assert.Equal("Ann", rows[0].Name.text);

        view.OnlyContentCreators.isOn = false;
        // Option 1 of Friends is "Me" (see the options checked in the friend test), which limits
        // the list to the player's own result.
        view.Friends.value = 1;
        view.GetHighscores();
        Until(() => rows[0].Name.text == "Me" && rows[1].Name.text == string.Empty);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AddFriendOnARowSavesTheFriendAndRefreshesRowsAndFilter()
    {
        var view = Highscores(out var rows);
        Until(() => rows[1].Name.text == "Bob");

        rows[1].AddFriend.onClick.Invoke();

        // Adding Bob swaps the row's buttons and adds Bob to the Friends filter options.
        Assert.True(rows[1].RemoveFriend.gameObject.activeSelf);
        Assert.False(rows[1].AddFriend.gameObject.activeSelf);
        Assert.Equal(new[] { "None", "Me", "Bob" }, view.Friends.options.Select(x => x.text));
        // Reloading Tester from disk shows the friend was saved, not only held in memory.
        Player.Load("Tester");
        Assert.Equal("bob", Assert.Single(Player.CurrentPlayer.Friends).Name);

        rows[1].RemoveFriend.onClick.Invoke();
        Assert.Empty(Player.CurrentPlayer.Friends);
    }

    [Fact]
    public void HighscoresFallBackToTheLocalCacheWhenTheServerIsUnreachable()
    {
        var view = Highscores(out var rows);
        Until(() => rows[0].Name.text == "Ann");
        var cache = new LevelInformationCollectionHelper(TypeOfLevelInformations.Highscores);
        // Waits up to 5 s for the three downloaded results to reach the local highscore cache.
        Assert.True(SpinWait.SpinUntil(() => cache.LoadLevelInformations(Level1).LevelInformations.Count == 3, 5000));
        foreach (var row in rows)
        {
            // The rows are cleared first, so names seen afterwards must come from the cache.
            row.Initalize(null);
        }

        this.server.Stop();
        view.GetHighscores();

        Until(() => rows[0].Name.text == "Ann");
        Assert.Equal("Cat", rows[2].Name.text);
    }

    [Fact]
    public void AFailedRequestIsSentAgainUpToItsTrials()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var sent = 0;
        System.Threading.Tasks.Task.Run(() =>
        {
            while (true)
            {
                using (var stream = listener.AcceptTcpClient().GetStream())
                {
                    // Each accepted connection gets an empty 500 response and is counted. The loop
                    // ends only when the listener is stopped.
                    stream.Read(new byte[4096]);
                    stream.Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 500 Down\r\nContent-Length: 0\r\n\r\n"));
                }

                sent++;
            }
        });
        using (var www = new WWWExtended(3, "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"))
        {
            // The Get coroutine is driven by hand: each yielded WWW is waited on with Until before
            // the next MoveNext.
            for (var get = www.Get(); get.MoveNext();)
            {
                Until(() => !((WWW)get.Current).keepWaiting);
            }

            Assert.False(www.Successful);
        }

        // sent is incremented after the response is written, so the count may lag the client;
        // SpinUntil waits up to 3 s for it to reach 3.
        SpinWait.SpinUntil(() => sent == 3, 3000);
        Assert.Equal(3, sent);
        listener.Stop();
    }

    [Fact]
    public void FriendsViewShowsFriendsOrTheServersSearchResults()
    {
        var main = new GameObject("Main").AddComponent<MainViewModel>();
        var go = new GameObject("Friends");
        go.SetActive(false);
        var friends = go.AddComponent<FriendsViewModel>();
        friends.FriendRowsParent = go;
        friends.SearchInput = go.AddComponent<InputField>();
        friends.SearchInput.onValueChanged.AddListener(friends.Search);
        friends.Menue = go.AddComponent<Button>();
        var rows = Enumerable.Range(0, 3).Select(x => Row<FriendRowViewModel>(go.transform)).ToArray();
        Player.CurrentPlayer.Friends.Add(Bob);
        go.SetActive(true);
        EngineHost.Step();

        main.View = View.Friends;
        // With the Friends view open and no search, the rows list the saved friend Bob.
        Assert.Equal(new[] { "Bob", "", "" }, rows.Select(x => x.Name.text));
        Assert.True(rows[0].RemoveFriend.gameObject.activeSelf);

        // The server search for "an" matches the user names ann and joanna, shown by display name
        // as Ann and Jo.
        friends.Search("an");
        Until(() => rows[0].Name.text == "Ann");
        Assert.Equal("Jo", rows[1].Name.text);
        Assert.True(rows[0].AddFriend.gameObject.activeSelf);
        Assert.Equal("https://ann.example", rows[0].Link.GetComponent<ProcessStart>().ProcessName);
        Assert.False(rows[1].Link.gameObject.activeSelf);

        friends.Search(string.Empty);
        // An empty search goes back to the friends list.
        Assert.Equal(new[] { "Bob", "", "" }, rows.Select(x => x.Name.text));

        SteamManager.Initialized = true;
        // With Steam marked initialized and a controller button held for two frames,
        // SearchSelected opens Steam's text input instead of the input field.
        Input.SetKey(KeyCode.JoystickButton0, true);
        EngineHost.Step(2);
        friends.SearchSelected();
        Assert.Equal(Localizer.Instance.GetTranslation("Menue.Search"), SteamUtils.LastTextInputDescription);
        // Text entered through Steam is copied into SearchInput and searched; "jo" matches only
        // joanna.
        SteamUtils.HostEnteredText = "jo";
        Until(() => rows[0].Name.text == "Jo");
        Assert.Equal("jo", friends.SearchInput.text);
        Assert.Equal(string.Empty, rows[1].Name.text);
    }

    [Fact]
    public void UpdateUserChecksTheFormAndSendsTheUser()
    {
        var go = new GameObject("UpdateUser");
        go.SetActive(false);
        var form = go.AddComponent<UpdateUserViewModel>();
        form.UserDisplayName = go.AddComponent<InputField>();
        form.Link = go.AddComponent<InputField>();
        form.Email = go.AddComponent<InputField>();
        form.IsYoutuber = go.AddComponent<Toggle>();
        form.Error = go.AddComponent<Text>();
        form.Save = go.AddComponent<Button>();
        form.UpdateUserHttp = go.AddComponent<UpdateUser>();
        form.UpdateUserHttp.ErrorReachingServer.AddListener(form.ErrorReachingServer);
        go.SetActive(true);
        EngineHost.Step();

        form.UserDisplayName.text = "Tess";
        form.IsYoutuber.isOn = true;
        form.UpdateUser();
        // A YouTuber without a link is rejected before any request is sent.
        Assert.Equal(Localizer.Instance.GetTranslation("UpdateUser.Error"), form.Error.text);
        form.Link.text = "https://tess.example";
        form.Email.text = "not-an-address";
        form.UpdateUser();
        Assert.Equal(Localizer.Instance.GetTranslation("UpdateUser.EmailError"), form.Error.text);
        // The form refused the invalid email, so the server has received no user named Tester.
        Assert.DoesNotContain(this.server.Users, x => x.Name == "Tester");

        form.Email.text = "Tess@Mail.example";
        form.UpdateUser();
        Until(() => this.server.Users.Any(x => x.Name == "Tester" && x.DisplayNameYouTuber == "Tess" && x.IsYoutuber));
        // The email is also saved locally on the Tester player.
        Assert.Equal("Tess@Mail.example", GameSaveManager.Load<Player>("Tester").User.Email);

        this.server.Stop();
        form.UpdateUser();
        // With the server stopped, the UpdateUser component's ErrorReachingServer event shows the
        // translated error.
        Until(() => form.Error.text == Localizer.Instance.GetTranslation("UpdateUser.ErrorReachingServer"));
    }

    [Fact]
    public void RememberMeSavesTheUserEncryptedAndLogsInWithIt()
    {
        Player.Online = false;
        Player.CurrentPlayer.User.PasswordHash = "hash";
        Remember(true).ExecuteAction();
        // The saved Default user file must not contain the user name in plain text.
        Assert.DoesNotContain("Tester", File.ReadAllText(GameSaveManager.GetPath(typeof(User), "Default")));

        EngineHost.Reset();
        var next = Remember(true);
        // The remembered user survives EngineHost.Reset because it is read back from the file.
        // With AutoLogIn on, the SetOnline login action turns Player.Online on.
        Assert.Equal("Tester", next.Login.RememberedUser.Name);
        Assert.True(Player.Online);

        Player.Online = false;
        GameInformation.Instance.AutoLogIn = false;
        // With AutoLogIn off, the remembered user is not logged in.
        Remember(true);
        GameInformation.Instance.AutoLogIn = true;
        Assert.False(Player.Online);

        next.Remember.isOn = false;
        next.ExecuteAction();
        // Executing with the toggle off discards the remembered user, so a new login view finds
        // none.
        Assert.Null(Remember(true).Login.RememberedUser);
        Assert.False(Player.Online);
    }

    [Fact]
    public void PlayingOfflineIsKeptAndHighscoresThenUseLocalDataOnly()
    {
        Options().PlayOffline(true);
        Assert.False(Player.Online);
        EngineHost.SetPersistentDataPath(Application.persistentDataPath);
        var options = Options();
        // A freshly built options view shows both toggles on, so the offline choice is kept.
        Assert.True(options.PlayOfflineToogle.isOn);
        Assert.True(options.PlayOfflineTooglePrivacyStatement.isOn);

        Highscores(out var rows);
        EngineHost.Step(5);
        // While offline, no server request fills the rows, and no local results exist for this
        // level.
        Assert.All(rows, x => Assert.Equal(string.Empty, x.Name.text));

        options.PlayOffline(false);
        Assert.True(Player.Online);
        Assert.False(options.PlayOfflineToogle.isOn);
    }

    [Fact]
    public void GhostOfTheNextBestIsDownloadedFromTheServer()
    {
        this.server.Results[0].SerializedGhostInformation = ClassSerializer.Serialize(new GhostRecording("Bob", Level1, 0.1f));
        this.server.Results[1].SerializedGhostInformation = ClassSerializer.Serialize(new GhostRecording("Ann", Level1, 0.1f));
        Player.CurrentPlayer.CurrentSelectedLevel = Level1;
        Player.CurrentPlayer.PreferedGhostPlayer = "Next best";
        var go = new GameObject("Ghost");
        go.SetActive(false);
        var ghost = go.AddComponent<SetCurrentGhostSession>();
        var done = 0;
        ghost.AfterSettingData = new UnityEvent();
        ghost.AfterSettingData.AddListener(() => done++);
        go.SetActive(true);

        Until(() => done == 1);
        // With "Next best" preferred, the test expects Ann's ghost. Its AvatarName comes from the
        // recording, while CurrentPlayerName is the account name "ann".
        Assert.Equal("Ann", Player.CurrentPlayer.GhostSession.GhostRecording.AvatarName);
        Assert.Equal("ann", ghost.CurrentPlayerName);
        Assert.Equal(Level1, Player.CurrentPlayer.LastLevelGhostDownloaded);
        Player.CurrentPlayer.PreferedGhostPlayer = null;
    }

    private static LevelInformation Result(User user, int bestTime)
    {
        return new LevelInformation { Path = Level1, Finished = true, BestTime = bestTime, UserName = user };
    }

    /// <summary>Steps frames until the condition holds (the request runs on the local server).</summary>
    private static void Until(Func<bool> condition)
    {
        var end = DateTime.UtcNow.AddSeconds(10);
        while (!condition())
        {
            // The deadline is checked on each pass, so a condition that never holds fails with
            // "timed out" instead of hanging.
            Assert.True(DateTime.UtcNow < end, "timed out");
            EngineHost.Step();
            // The short sleep gives the server thread time to answer between frames.
            Thread.Sleep(2);
        }
    }

    private static HighscoreViewModel Highscores(out HighscoreRowViewModel[] rows)
    {
        var go = new GameObject("Highscores");
        go.SetActive(false);
        var view = go.AddComponent<HighscoreViewModel>();
        view.Worlds = Dropdown();
        view.Levels = Dropdown();
        view.Friends = Dropdown();
        view.OnlyContentCreators = go.AddComponent<Toggle>();
        // Three highscores per page match the three rows built below.
        view.NumberOfHighscores = 3;
        rows = Enumerable.Range(0, 3).Select(x => Row<HighscoreRowViewModel>(go.transform)).ToArray();
        // Row fills Name, the buttons and Link, so the highscore rows' Value text is added here.
        Array.ForEach(rows, x => x.Value = new GameObject("Value").AddComponent<Text>());
        go.SetActive(true);
        EngineHost.Step();
        return view;
    }

    /// <summary>A row with its AddFriend action wired to the add and remove buttons, and a link button with ProcessStart.</summary>
    private static T Row<T>(Transform parent) where T : MonoBehaviour
    {
        var go = new GameObject("Row");
        go.transform.SetParent(parent);
        var action = go.AddComponent<AddFriend>();
        var row = go.AddComponent<T>();
        // Reflection fills public fields by name, so T must declare public fields Name, AddFriend,
        // RemoveFriend and Link.
        typeof(T).GetField("Name").SetValue(row, go.AddComponent<Text>());
        foreach (var name in new[] { "AddFriend", "RemoveFriend" })
        {
            var button = new GameObject(name).AddComponent<Button>();
            // Both buttons run the same AddFriend action; the friend test shows this one action
            // both adds and removes.
            button.onClick.AddListener(() => action.ExecuteAction());
            typeof(T).GetField(name).SetValue(row, button);
        }

        var link = new GameObject("Link").AddComponent<ProcessStart>();
        var linkButton = link.gameObject.AddComponent<Button>();
        // The link button runs ProcessStart, whose ProcessName the friend test reads and the
        // highscore test records as opened.
        linkButton.onClick.AddListener(() => link.ExecuteAction());
        typeof(T).GetField("Link").SetValue(row, linkButton);
        return row;
    }

    private static RememberMe Remember(bool on)
    {
        var go = new GameObject("Login");
        go.SetActive(false);
        var remember = go.AddComponent<RememberMe>();
        remember.Login = go.AddComponent<Login>();
        remember.Remember = go.AddComponent<Toggle>();
        remember.Remember.isOn = on;
        remember.LoginAction = go.AddComponent<SetOnline>();
        ((SetOnline)remember.LoginAction).Online = true;
        go.SetActive(true);
        EngineHost.Step();
        return remember;
    }
}

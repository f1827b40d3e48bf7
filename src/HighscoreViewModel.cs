/*
 * Shows a paged highscore table for one level, chosen through world and level dropdowns and
 * optionally filtered to a friend or to content creators. Changes to the world, the level or the
 * language rebuild the dropdown options, recompute PathToLevel from the world's offset plus the
 * level index, and start the request coroutine again. When online, the coroutine fetches an
 * encrypted page from the server and caches it through the helper; when offline or after a failed
 * request it loads the cached copy. It then hands the entries to the child row views in order.
 * StartIndex and NumberOfHighscores define the page window sent with each request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameLibrary;
using GameLibrary.Persistence;
using GameLibrary.Security;
using GameLibrary.WillGlowTheWisp;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreViewModel : MonoBehaviour
{
    public Dropdown Worlds;

    public Dropdown Levels;

    public Dropdown Friends;

    public Toggle OnlyContentCreators;

    /// <summary>
    /// Index in LevelsOrdered of each world's first level, matched by Worlds.value; for example,
    /// world index 2 with level index 3 reads LevelsOrdered[27 + 3], entry 30.
    /// </summary>
    private List<int> worldStart = new List<int> { 0, 12, 27, 42, 57 };

    public int NumberOfHighscores = 12;

    public int StartIndex;

    public string PathToLevel;

    private LevelInformationCollection levelInformationCollection;

    private LevelInformationCollectionHelper helper;

    public HighscoreViewModel()
    {
        // Built in the constructor, so the cache helper already exists when Start triggers the
        // first request.
        helper = new LevelInformationCollectionHelper(TypeOfLevelInformations.Highscores);
    }

    private void Start()
    {
        GenerateOptions();
        Localizer.Instance.LanguageChanged += Instance_LanguageChanged;
        GameEvents.Instance.FriendsChanged += Instance_FriendsChanged;
        this.UpdateFriends();
    }

    private void Instance_FriendsChanged()
    {
        this.UpdateFriends();
    }

    public void OnDestroy()
    {
        // Each singleton is null-checked before unsubscribing, so teardown does not throw when one
        // of them is gone.
        if (GameEvents.Instance != null)
        {
            GameEvents.Instance.FriendsChanged -= Instance_FriendsChanged;
        }

        if (Localizer.Instance != null)
        {
            Localizer.Instance.LanguageChanged -= Instance_LanguageChanged;
        }
    }

    private void UpdateFriends()
    {
        Friends.ClearOptions();
        // The two fixed entries take indices 0 and 1, so friend n appears at index n + 2;
        // HigscoreRequest relies on this offset.
        Friends.AddOptions(new List<string> { "None", "Me" });
        if (Player.CurrentPlayer.Friends != null)
        {
            Friends.AddOptions(Player.CurrentPlayer.Friends.Select(x => x.DisplayNameYouTuber).ToList());
        }
    }

    private void Instance_LanguageChanged(string obj)
    {
        GenerateOptions();
    }

    private void GenerateOptions()
    {
        // The order matters: the level count depends on the world caption, and the path reads both
        // dropdown values.
        GenerateWorlds();
        GenerateLevels();
        UpdatePath();
        GetHighscores();
    }

    public void NextStart()
    {
        // Advances only if the loaded page had entries, so paging forward stops after the first
        // empty page.
        if (levelInformationCollection.LevelInformations.Any())
        {
            StartIndex += NumberOfHighscores;
            GetHighscores();
        }
    }

    public void Previous()
    {
        // Clamps at zero; with 12 per page, StartIndex 5 goes to 0 instead of -7.
        StartIndex = System.Math.Max(0, StartIndex - NumberOfHighscores);
        GetHighscores();
    }

    private void GenerateWorlds()
    {
        Worlds.ClearOptions();
        Worlds.AddOptions(new List<string>
        {
            Localizer.Instance.GetTranslation("Highscore.World", 1),
            Localizer.Instance.GetTranslation("Highscore.World", 2),
            Localizer.Instance.GetTranslation("Highscore.World", 3),
            Localizer.Instance.GetTranslation("Highscore.World", 4),
            Localizer.Instance.GetTranslation("DemoHeader")
        });
        // Resets to the first world and the first page before GenerateLevels reads the caption to
        // size its list.
        Worlds.value = 0;
        StartIndex = 0;
        Worlds.itemText.text = Localizer.Instance.GetTranslation("Highscore.World", 1);
    }

    private void GenerateLevels()
    {
        Levels.ClearOptions();

        // The loop adds numberOfLevels - 1 entries: 15 by default, 12 for the first world and 5
        // for the fifth world option.
        var numberOfLevels = 16;
        if (Worlds.captionText.text == Worlds.options[0].text)
        {
            numberOfLevels = 13;
        }
        else if (Worlds.captionText.text == Worlds.options[4].text)
        {
            numberOfLevels = 6;
        }

        List<string> options = new List<string>();
        for (int i = 1; i < numberOfLevels; i++)
        {
            options.Add(Localizer.Instance.GetTranslation("Highscore.Level", i));
        }

        Levels.AddOptions(options);
        Levels.itemText.text = Localizer.Instance.GetTranslation("Highscore.Level", 1);
        Levels.value = 0;
        StartIndex = 0;
    }

    public void WorldChanged()
    {
        // Levels are rebuilt because the worlds differ in level count; then the path and the page
        // are refreshed.
        GenerateLevels();
        UpdatePath();
        GetHighscores();
    }

    private void UpdatePath()
    {
        PathToLevel = LevelProgressionManager.Instance.LevelProgressionDataObject.LevelsOrdered[worldStart[Worlds.value] + Levels.value].Path;
    }

    public void LevelChanged()
    {
        UpdatePath();
        GetHighscores();
    }

    public void ClearStartAndGetHighscores()
    {
        // Starts again from the first page before fetching.
        StartIndex = 0;
        GetHighscores();
    }

    public void GetHighscores()
    {
        StartCoroutine(HigscoreRequest());
    }

    public IEnumerator HigscoreRequest()
    {
        var form = new WWWForm();
        string userName = "none";
        // Friends.value 0 ("None") sends "none", 1 ("Me") sends the current user's name, and 2 or
        // more sends the friend at value - 2.
        if (Friends.value == 1)
        {
            userName = Player.CurrentPlayer.User.Name;
        }
        else if (Friends.value > 1)
        {
            userName = Player.CurrentPlayer.Friends[Friends.value - 2].Name;
        }

        // The encrypted user goes in the form body, and the level, the paging, the filter and the
        // user name go in the URL path.
        form.AddField("User", Player.CurrentPlayer.UserEncrypted);
        var url = string.Format(
            CultureInfo.InvariantCulture,
            "http://203.0.113.10:9080/getallscores/{0}/{1}/{2}/{3}/{4}",
            UrlHelper.EscapeLevelForUrl(PathToLevel),
            StartIndex,
            NumberOfHighscores,
            OnlyContentCreators.isOn,
            userName);

        if (Player.Online)
        {
            using (var www = new WWWExtended(3, UrlHelper.ToServer(url), form))
            {
                yield return www.Get();
                // A failed request falls back to the locally stored collection for this level.
                if (!www.Successful)
                {
                    levelInformationCollection = helper.LoadLevelInformations(PathToLevel);
                    yield return null;
                }
                else
                {
                    // Each yield return null waits one frame, so decrypting, deserializing and
                    // saving happen on separate frames.
                    yield return null;
                    levelInformationCollection = ClassSerializer.Deserialize<LevelInformationCollection>(StringCipher.Decrypt(www.Text, "<cipher-key-placeholder>"));
                    yield return null;
                    // Stored under PathToLevel and replacing the earlier copy for that level, so
                    // later offline or failed requests can show it.
                    helper.SaveLevelInformationCollection(levelInformationCollection, PathToLevel);
                }
            }
        }
        else
        {
            levelInformationCollection = helper.LoadLevelInformations(PathToLevel);
            yield return null;
        }

        var index = 0;
        var ordered = levelInformationCollection.LevelInformations.ToList();
        // Rows are filled in the order GetComponentsInChildren returns them; rows beyond the last
        // entry get null.
        foreach (var rowView in GetComponentsInChildren<HighscoreRowViewModel>())
        {
            if (ordered.Count > index)
            {
                rowView.Initalize(ordered[index]);
            }
            else
            {
                rowView.Initalize(null);
            }

            index++;
        }
    }

    private void Update()
    {
    }
}

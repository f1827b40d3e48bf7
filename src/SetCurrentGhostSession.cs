/*
 * Chooses which stored run to show as a ghost for the selected level and puts its recording on the
 * current player. On Awake it may start a coroutine that downloads the level's scores from a
 * server, decrypts them, stores them locally, then reruns the choice. Start also runs the choice
 * once from local data. AfterSettingData fires when setup is done, but not before a half-second
 * minimum wait, with a pending flag bridging the two. The choice follows the player's preferred
 * ghost option: next best overall, next best among friends, a named player, or the player's own
 * run.
 */
using Assets.Scripts;
using GameLibrary.Persistence;
using GameLibrary.Security;
using GameLibrary.WillGlowTheWisp;
using GameLibrary.WillGlowTheWisp.Outsourced;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using GameLibrary.ErsteKlasse;
using GameLibrary.Mathematics;
using UnityExtension.SceneManagement;

public class SetCurrentGhostSession : ActionBase
{
    private const string secretKey = "YOUR_SECRET_KEY";

    /// <summary>
    /// Holds the name of the runner whose recording was last applied. It is set only when a usable
    /// recording is found.
    /// </summary>
    public string CurrentPlayerName { get; private set; }

    public UnityEvent AfterSettingData;

    LevelInformationCollectionHelper helper = new LevelInformationCollectionHelper(TypeOfLevelInformations.GhosData);

    LevelInformationCollection LevelInformations;

    /// <summary>
    /// pendingInvoke marks that setup finished before the half-second wait ended, and
    /// isWaitTimeOver is set when the wait ends. AfterSettingData fires only once both are true.
    /// </summary>
    bool pendingInvoke;
    bool isWaitTimeOver = false;


    protected override bool Execute()
    {
        // The cached collection is reloaded from local storage when it is missing or empty, or
        // when any entry's path differs from the selected level.
        if(LevelInformations == null || LevelInformations.LevelInformations == null || !LevelInformations.LevelInformations.Any() || LevelInformations.LevelInformations.Any(x => x.Path != Player.CurrentPlayer.CurrentSelectedLevel))
        {
            LevelInformations = helper.LoadLevelInformations(Player.CurrentPlayer.CurrentSelectedLevel);
        }

        // With nothing loaded, the ghost recording is cleared.
        if (LevelInformations == null || LevelInformations.LevelInformations == null)
        {
            Player.CurrentPlayer.GhostRecording = null;
            return true;
        }

        switch (Constants.GetGhostOption(Player.CurrentPlayer.PreferedGhostPlayer))
        {
            case GhostOptions.NextBest:
                LoadNextBest(LevelInformations.LevelInformations);
                break;
            case GhostOptions.NextBestFriend:
                // The friends filter compares entry user names with the friends' names exactly,
                // then picks the next best among them.
                LoadNextBest(LevelInformations.LevelInformations.Where(x => Player.CurrentPlayer.Friends.Select(y => y.Name).Contains(x.UserName.Name)));
                break;
            case GhostOptions.Player:
                // A named player's entry is matched with a default, case-sensitive comparison. The
                // player's own entry below is matched ignoring case.
                SetGhostRecording(LevelInformations.LevelInformations.Where(x => x.Finished).FirstOrDefault(x => string.Equals(x.UserName.Name, Player.CurrentPlayer.PreferedGhostPlayer)));
                break;
            case GhostOptions.Me:
                SetGhostRecording(LevelInformations.LevelInformations.Where(x => x.Finished).FirstOrDefault(x => string.Equals(x.UserName.Name, Player.CurrentPlayer.PlayerName, StringComparison.OrdinalIgnoreCase)));
                break;
            default:
                Player.CurrentPlayer.GhostRecording = null;
                break;
        }

        // If a StartGhost action exists in the scene, it is run so the new recording is used right
        // away.
        StartGhost ghostAction = FindObjectOfType<StartGhost>();
        if(ghostAction != null)
        {
            ghostAction.ExecuteAction();
        }

        return true;
    }

    /// <summary>
    /// Start runs the choice from whatever is stored locally, before any download finishes.
    /// </summary>
    public void Start()
    {
        Execute();   
    }

    public void Awake()
    {
        GhostOptions option = Constants.GetGhostOption(Player.CurrentPlayer.PreferedGhostPlayer);
        // Starts the half-second minimum before AfterSettingData may fire.
        Invoke("minimumWaitingTimeOver", 0.5f);

        if (option != GhostOptions.None)
        {
            // Downloads only when this level was not the last one downloaded. Otherwise local data
            // is used and setup is reported as done.
            if (Player.CurrentPlayer.LastLevelGhostDownloaded != Player.CurrentPlayer.CurrentSelectedLevel)
            {
                StartCoroutine(DownloadGhostData());
                return;
            }

            InvokeAfterSettings();
        }
        else
        {
            InvokeAfterSettings();
        }
    }

    private void minimumWaitingTimeOver()
    {
        isWaitTimeOver = true;

        // Completes a notification that arrived before the wait was over.
        if(pendingInvoke)
        {
            InvokeAfterSettings();
        }
    }

    private void InvokeAfterSettings()
    {
        if(isWaitTimeOver)
        {
            AfterSettingData.Invoke();
        }
        else
        {
            pendingInvoke = true;
        }
    }

    public IEnumerator DownloadGhostData()
    {
        // The current ghost session is cleared before any download starts.
        Player.CurrentPlayer.GhostSession = null;

        string pathToLoad = Player.CurrentPlayer.CurrentSelectedLevel;

        if (Player.Online)
        {
            WWWForm form = new WWWForm();
            form.AddField("User", Player.CurrentPlayer.UserEncrypted);
            // The level path is escaped for use in the URL before the address is passed through
            // ToServer.
            string url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "http://203.0.113.1:9080/getScoresOfFriends/{0}/", GameLibrary.UrlHelper.EscapeLevelForUrl(pathToLoad));

            using (WWWExtended www = new WWWExtended(3, GameLibrary.UrlHelper.ToServer(url), form))
            {
                yield return null;
                yield return www.Get();

                if (!www.Successful)
                {
                    // On failure, the download marker is cleared so the next Awake tries again,
                    // and setup is still reported as done.
                    Player.CurrentPlayer.LastLevelGhostDownloaded = string.Empty;
                    yield return null;
                    InvokeAfterSettings();
                    yield break;
                }

                yield return null;

                // The response text is decrypted and deserialized as a level information
                // collection.
                LevelInformationCollection collection = ClassSerializer.Deserialize<LevelInformationCollection>(StringCipher.Decrypt(www.Text, secretKey));
                yield return null;

                LevelInformations = collection;

                // The data is saved locally under the level path so later reloads in Execute find
                // the same data.
                helper.SaveLevelInformationCollection(collection, pathToLoad);

                // Marks this level as downloaded, so re-entering it skips the request.
                Player.CurrentPlayer.LastLevelGhostDownloaded = pathToLoad;

                // Reruns the choice now that fresh data is cached in LevelInformations.
                Execute();

                InvokeAfterSettings();
                yield break;
            }
        }
        // When offline, setup is reported as done after one frame, without fetching anything.
        yield return null;

        InvokeAfterSettings();
    }

    private void LoadNextBest(IEnumerable<LevelInformation> levelInformationCollection)
    {
        // Finished runs are sorted from highest to lowest BestTime. Everything before the player's
        // own entry is skipped, and the entry after it is taken. With times 30, 25, 20 and the
        // player at 25, the result is 20.
        var ordered = levelInformationCollection.Where(x => x.Finished).OrderByDescending(x => x.BestTime);

        var skippedLevels = ordered.SkipWhile(x => !string.Equals(x.UserName.Name, Player.CurrentPlayer.PlayerName, StringComparison.OrdinalIgnoreCase));

        LevelInformation foundEntry = skippedLevels.Skip(1).FirstOrDefault();

        if(foundEntry == null)
        {
            // This fallback applies when the player has no run or is last. It takes the entry with
            // the lowest BestTime, which can be the player's own.
            foundEntry = ordered.LastOrDefault();
        }

        SetGhostRecording(foundEntry);
    }

    private void SetGhostRecording(LevelInformation foundEntry)
    {
        // An entry without serialized ghost data counts as no ghost.
        if(foundEntry != null && !string.IsNullOrEmpty(foundEntry.SerializedGhostInformation))
        {
            CurrentPlayerName = foundEntry.UserName.Name;
            Player.CurrentPlayer.GhostRecording = ClassSerializer.Deserialize<GhostRecording>(foundEntry.SerializedGhostInformation);
        }
        else
        {
            Player.CurrentPlayer.GhostSession = null;
        }
    }
}

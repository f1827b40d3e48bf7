using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using GameLibrary.LanvoFenCommunication.DataObjects;
using GameLibrary.Persistence;
using GameLibrary.Security;
using GameLibrary.WillGlowTheWisp;
using UnityEngine.SceneManagement;
using UnityExtension.Persistence;

/// <summary>
/// The player's profile (user, avatar, consent, level progress, ghost preference), saved per
/// player name, plus the state of the running session. Runtime-only members are not saved.
/// </summary>
public class Player
{
    /// <summary>
    /// The name of the profile loaded when no other player has been loaded.
    /// </summary>
    public const string DefaultPlayerName = "Default";

    /// <summary>
    /// Key of the user sent to the server as form field "User".
    /// </summary>
    private const string UserKey = "YOUR_SECRET_KEY";

    private static Player currentPlayer;

    private int lastRunTime;

    /// <summary>
    /// An empty profile with a new user.
    /// </summary>
    public Player()
    {
        this.User = new User();
        this.Friends = new List<User>();
        this.Levels = new List<LevelInformation>();
    }

    /// <summary>
    /// The loaded player; the default player is loaded at the first read.
    /// </summary>
    public static Player CurrentPlayer
    {
        get
        {
            if (currentPlayer == null)
            {
                Load(DefaultPlayerName);
            }

            return currentPlayer;
        }
    }

    /// <summary>
    /// Whether the game talks to the server; off until a scene or the options turn it on.
    /// </summary>
    public static bool Online { get; set; }

    /// <summary>
    /// Makes the saved profile of that name the current player, or a new profile when there is
    /// none. The campaign levels missing from its progress are added unfinished.
    /// </summary>
    public static void Load(string playerName)
    {
        var player = GameSaveManager.Load<Player>(playerName);
        if (player == null)
        {
            player = new Player();
            player.User.Name = playerName;
            player.SelectedAvatar = AvatarInformationsPresitence.Load().Select(x => x.PrefabPath).FirstOrDefault();
        }

        foreach (var level in LevelProgressionManager.Instance.LevelProgressionDataObject.LevelsOrdered)
        {
            player.GetOrAddLevel(level.Path);
        }

        currentPlayer = player;
    }

    /// <summary>
    /// The player's name, which is the name of the user; it names the save file and the folder of
    /// the local level informations.
    /// </summary>
    [XmlIgnore]
    public string PlayerName
    {
        get { return this.User.Name; }
    }

    /// <summary>
    /// The user that the server knows.
    /// </summary>
    public User User { get; set; }

    /// <summary>
    /// The user serialized and encrypted, as the server expects it in form field "User".
    /// </summary>
    [XmlIgnore]
    public string UserEncrypted
    {
        get { return StringCipher.Encrypt(ClassSerializer.Serialize(this.User), UserKey); }
    }

    /// <summary>
    /// The users the player has added as friends.
    /// </summary>
    public List<User> Friends { get; set; }

    /// <summary>
    /// Resources path of the avatar prefab the player plays with.
    /// </summary>
    public string SelectedAvatar { get; set; }

    public bool HasAgreedToTerms { get; set; }

    /// <summary>
    /// Progress per level scene path: the campaign levels in order, then other played levels.
    /// </summary>
    public List<LevelInformation> Levels { get; set; }

    /// <summary>
    /// Scene path of the level chosen in the level selection.
    /// </summary>
    [XmlIgnore]
    public string CurrentSelectedLevel { get; set; }

    /// <summary>
    /// The Levels entry of the active scene, added when missing.
    /// </summary>
    [XmlIgnore]
    public LevelInformation CurrentLevel
    {
        get { return this.GetOrAddLevel(SceneManager.GetActiveScene().path); }
    }

    /// <summary>
    /// Stars of the last finished run.
    /// </summary>
    [XmlIgnore]
    public int CurrentStars { get; set; }

    /// <summary>
    /// Best time of the active level in milliseconds. Set to the last run's time, which it gives
    /// while the level has no best time yet.
    /// </summary>
    [XmlIgnore]
    public int CurrentBestTime
    {
        get
        {
            var bestTime = this.CurrentLevel.BestTime;
            return bestTime > 0 ? bestTime : this.lastRunTime;
        }

        set
        {
            this.lastRunTime = value;
        }
    }

    /// <summary>
    /// The option text or the friend's user name chosen as ghost (see Constants.GetGhostOption).
    /// </summary>
    public string PreferedGhostPlayer { get; set; }

    /// <summary>
    /// The chosen ghost as the drop-down shows it.
    /// </summary>
    public string PreferedGhostPlayerDisplayName { get; set; }

    /// <summary>
    /// Whether a ghost is chosen to race against.
    /// </summary>
    [XmlIgnore]
    public bool Ghosting
    {
        get { return Constants.GetGhostOption(this.PreferedGhostPlayer) != GhostOptions.None; }
    }

    /// <summary>
    /// The ghost to race against; StartGhost plays it.
    /// </summary>
    [XmlIgnore]
    public GhostSession GhostSession { get; set; }

    /// <summary>
    /// The player's own run being recorded.
    /// </summary>
    [XmlIgnore]
    public GhostSession CurrentlyRecordingGhostSession { get; set; }

    /// <summary>
    /// Gets the recording of the player's own run (the actions register in it). Setting it sets
    /// the ghost to race against: a session with that recording, or none for null.
    /// </summary>
    [XmlIgnore]
    public GhostRecording GhostRecording
    {
        get
        {
            return this.CurrentlyRecordingGhostSession == null ? null : this.CurrentlyRecordingGhostSession.GhostRecording;
        }

        set
        {
            this.GhostSession = value == null ? null : new GhostSession { GhostRecording = value, SceneName = value.SceneName };
        }
    }

    /// <summary>
    /// Scene path of the level whose ghost data was downloaded last; empty forces a new download.
    /// </summary>
    [XmlIgnore]
    public string LastLevelGhostDownloaded { get; set; }

    /// <summary>
    /// Saves the profile under the player's name.
    /// </summary>
    public void Save()
    {
        GameSaveManager.Save(this, this.PlayerName);
    }

    /// <summary>
    /// The entry of the level with that scene path, or null.
    /// </summary>
    public LevelInformation GetLevel(string path)
    {
        return this.Levels.FirstOrDefault(x => string.Equals(x.Path, path, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Records a finished run: the level keeps its most stars and stays finished once finished.
    /// Saves the profile.
    /// </summary>
    public void AddOrUpdateLevel(string scenePath, int stars, bool finished)
    {
        var level = this.GetOrAddLevel(scenePath);
        level.Stars = Math.Max(level.Stars, stars);
        level.Finished = level.Finished || finished;
        this.Save();
    }

    /// <summary>
    /// Counts one more start of the level and saves the profile.
    /// </summary>
    public void IncreaseTries(string scenePath)
    {
        this.GetOrAddLevel(scenePath).TimesLevelStarted++;
        this.Save();
    }

    private LevelInformation GetOrAddLevel(string path)
    {
        var level = this.GetLevel(path);
        if (level == null)
        {
            level = new LevelInformation { Path = path };
            this.Levels.Add(level);
        }

        return level;
    }
}

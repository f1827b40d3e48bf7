using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the game's achievements (set in the Inspector), one per challenge level. An achievement
/// is unlocked once the level at its PathToLevelForTrigger is finished. One per scene; it sets
/// Instance when it wakes.
/// </summary>
public class AchievmentManager : MonoBehaviour
{
    public List<Achievement> Achievements = new List<Achievement>();

    /// <summary>
    /// Optional row with an AchievementViewModel; when set, one row per unlocked achievement is
    /// created under RowParent.
    /// </summary>
    public GameObject RowPrefab;
    public Transform RowParent;

    private readonly List<Achievement> unlockedAchievements = new List<Achievement>();

    public static AchievmentManager Instance { get; private set; }

    /// <summary>
    /// Raised with the achievement when it becomes unlocked.
    /// </summary>
    public event Action<Achievement> AchievementUnlocked;

    public void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Takes the achievements already earned from the player's progress, lists them, and starts
    /// listening for the end of the level.
    /// </summary>
    public void Start()
    {
        foreach (var achievement in this.Achievements.Where(IsTriggerLevelFinished))
        {
            this.unlockedAchievements.Add(achievement);
            this.AddRow(achievement);
        }

        GameEvents.Instance.LevelFinished += this.Instance_LevelFinished;
    }

    public void OnDestroy()
    {
        GameEvents.Instance.LevelFinished -= this.Instance_LevelFinished;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Unlocks the achievement and raises AchievementUnlocked, once per achievement.
    /// </summary>
    public void Unlock(Achievement achievement)
    {
        if (this.unlockedAchievements.Contains(achievement))
        {
            return;
        }

        this.unlockedAchievements.Add(achievement);
        this.AddRow(achievement);
        var achievementUnlocked = this.AchievementUnlocked;
        if (achievementUnlocked != null)
        {
            achievementUnlocked(achievement);
        }
    }

    /// <summary>
    /// Finishing a level unlocks the achievements it triggers.
    /// </summary>
    private void Instance_LevelFinished()
    {
        var levelPath = SceneManager.GetActiveScene().path;
        foreach (var achievement in this.Achievements.Where(x => IsSamePath(x.PathToLevelForTrigger, levelPath)).ToList())
        {
            this.Unlock(achievement);
        }
    }

    private static bool IsTriggerLevelFinished(Achievement achievement)
    {
        return Player.CurrentPlayer.Levels.Any(x => x.Finished && IsSamePath(x.Path, achievement.PathToLevelForTrigger));
    }

    private static bool IsSamePath(string path, string otherPath)
    {
        return string.Equals(path, otherPath, StringComparison.InvariantCultureIgnoreCase);
    }

    private void AddRow(Achievement achievement)
    {
        if (this.RowPrefab == null || this.RowParent == null)
        {
            return;
        }

        var row = Instantiate(this.RowPrefab);
        row.transform.SetParent(this.RowParent);
        row.GetComponentInChildren<AchievementViewModel>().Initialize(achievement);
    }
}

/// <summary>
/// The kind of an achievement.
/// </summary>
public enum AchievementType
{
    /// <summary>
    /// A plain achievement, shown with the row's default look.
    /// </summary>
    Normal,

    /// <summary>
    /// Unlocks a challenge level, which its row can load.
    /// </summary>
    Challenge
}

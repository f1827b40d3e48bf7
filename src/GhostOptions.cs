/// <summary>
/// Which ghost the player races against.
/// </summary>
public enum GhostOptions
{
    /// <summary>
    /// No ghost.
    /// </summary>
    None,

    /// <summary>
    /// The run just better than the player's own.
    /// </summary>
    NextBest,

    /// <summary>
    /// As NextBest, among the friends' runs.
    /// </summary>
    NextBestFriend,

    /// <summary>
    /// The run of the player named in the preference.
    /// </summary>
    Player,

    /// <summary>
    /// The player's own run.
    /// </summary>
    Me
}

using System.Collections.Generic;

/// <summary>
/// Fixed texts of the ghost choice.
/// </summary>
public static class Constants
{
    private const string NoGhost = "None";
    private const string NextBestGhost = "Next best";
    private const string NextBestFriendGhost = "Next best friend";
    private const string MyGhost = "Me";

    /// <summary>
    /// The four options the ghost drop-down lists before the friends.
    /// </summary>
    public static IEnumerable<string> AdditionalGhostOptions
    {
        get { return new[] { NoGhost, NextBestGhost, NextBestFriendGhost, MyGhost }; }
    }

    /// <summary>
    /// The option a stored preference stands for: one of the option texts, or else a player's
    /// name; nothing stored means no ghost.
    /// </summary>
    public static GhostOptions GetGhostOption(string preferedGhostPlayer)
    {
        switch (preferedGhostPlayer)
        {
            case null:
            case "":
            case NoGhost:
                return GhostOptions.None;
            case NextBestGhost:
                return GhostOptions.NextBest;
            case NextBestFriendGhost:
                return GhostOptions.NextBestFriend;
            case MyGhost:
                return GhostOptions.Me;
            default:
                return GhostOptions.Player;
        }
    }
}

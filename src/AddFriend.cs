using System.Linq;
using GameLibrary.LanvoFenCommunication.DataObjects;

/// <summary>
/// Adds the row's user to the player's friends, or removes them when they already are one (the
/// row shows the add or the remove button). Saves the profile and raises FriendsChanged.
/// </summary>
public class AddFriend : ActionBase
{
    /// <summary>
    /// The user of the row.
    /// </summary>
    public User User { get; set; }

    protected override bool Execute()
    {
        if (this.User == null)
        {
            return false;
        }

        var friends = Player.CurrentPlayer.Friends;
        // Friends are matched by Name, as the rows match them.
        var friend = friends.FirstOrDefault(x => x.Name == this.User.Name);
        if (friend != null)
        {
            friends.Remove(friend);
        }
        else
        {
            friends.Add(this.User);
        }

        Player.CurrentPlayer.Save();
        GameEvents.Instance.InvokeFriendsChanged();
        return true;
    }
}

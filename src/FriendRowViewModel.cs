/*
 * Shows one user in the friends list: the name, an add or remove button depending on friendship,
 * and a link button. The row remembers its user, so each FriendsChanged event redraws it with the
 * same user. Calling Initalize with null blanks the row and hides all buttons.
 */
using System;
using System.Linq;
using GameLibrary.LanvoFenCommunication.DataObjects;
using UnityEngine;
using UnityEngine.UI;

public class FriendRowViewModel : MonoBehaviour
{
    public Text Name;

    public Button AddFriend;

    public Button RemoveFriend;

    public Button Link;

    private User currentUser;

    // Use this for initialization
    public void Start()
    {
        GameEvents.Instance.FriendsChanged += this.Instance_FriendsChanged;
    }

    public void OnDestroy()
    {
        if (GameEvents.Instance != null)
        {
            GameEvents.Instance.FriendsChanged -= this.Instance_FriendsChanged;
        }
    }

    private void Instance_FriendsChanged()
    {
        this.Initalize(this.currentUser);
    }

    public void Initalize(User friend)
    {
        this.currentUser = friend;
        if (friend == null)
        {
            this.Name.text = string.Empty;
            this.Link.gameObject.SetActive(false);
            this.AddFriend.gameObject.SetActive(false);
            this.RemoveFriend.gameObject.SetActive(false);
            return;
        }

        // The AddFriend component on this object receives the user that its buttons act on.
        this.GetComponent<AddFriend>().User = friend;
        this.Name.text = friend.DisplayNameYouTuber;
        // Friendship is matched by Name, so exactly one of the add and remove buttons is shown.
        this.AddFriend.gameObject.SetActive(!Player.CurrentPlayer.Friends.Any(x => x.Name == friend.Name));
        this.RemoveFriend.gameObject.SetActive(Player.CurrentPlayer.Friends.Any(x => x.Name == friend.Name));
        // Only absolute http or https links are kept. Anything else, such as an ftp link or a
        // relative path, hides the link button and clears the process name.
        var link = IsWebLink(friend.Link) ? friend.Link : string.Empty;
        this.Link.gameObject.SetActive(!string.IsNullOrEmpty(link));
        this.Link.GetComponent<ProcessStart>().ProcessName = link;
    }

    private static bool IsWebLink(string link)
    {
        Uri uri;
        return Uri.TryCreate(link, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}

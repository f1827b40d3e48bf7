/*
 * Shows one highscore entry: the player's name, their best time, and the friend and link buttons.
 * Like the friend rows, it keeps its last entry and redraws it on each FriendsChanged event.
 * Calling Initalize with null blanks the row. The Value label is optional and is skipped when not
 * assigned.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameLibrary.WillGlowTheWisp;
using UnityExtension;

public class HighscoreRowViewModel : MonoBehaviour
{
    public Text Name;

    public Text Value;

    public Button AddFriend;

    public Button RemoveFriend;

    public Button Link;

    private LevelInformation currentLevel;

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
        this.Initalize(this.currentLevel);
    }

    public void Initalize(LevelInformation levelInformation)
    {
        this.currentLevel = levelInformation;
        if (levelInformation == null)
        {
            this.Name.text = string.Empty;
            if (this.Value != null)
            {
                this.Value.text = string.Empty;
            }

            this.Link.gameObject.SetActive(false);
            this.AddFriend.gameObject.SetActive(false);
            this.RemoveFriend.gameObject.SetActive(false);
            return;
        }
        // The entry's user is handed to AddFriend so the buttons act on that player.
        this.GetComponent<AddFriend>().User = levelInformation.UserName;
        this.Name.text = levelInformation.UserName.DisplayNameYouTuber;
        if (this.Value != null)
        {
            // BestTime is read as milliseconds: 12345 becomes 12.345, rounded to three places and
            // formatted in the current culture (12,345 where a comma is the decimal sign) before
            // translation.
            this.Value.text = Localization.Localizer.Instance.GetTranslation("EndLevel.Sec", Math.Round(((decimal)levelInformation.BestTime / 1000), 3).ToString(System.Threading.Thread.CurrentThread.CurrentCulture));
        }

        // True when the player is not already a friend, matched by Name, so exactly one of the add
        // and remove buttons is shown.
        var shown = !Player.CurrentPlayer.Friends.Any(x => x.Name == levelInformation.UserName.Name);
        this.AddFriend.gameObject.SetActive(shown);
        this.RemoveFriend.gameObject.SetActive(!shown);
        var isWebLink = IsWebLink(levelInformation.UserName.Link);
        // The link is visible only for YouTubers with an absolute http or https link, and the
        // process name is cleared for any other link.
        this.Link.gameObject.SetActive(levelInformation.UserName.IsYoutuber && isWebLink);
        this.Link.GetComponent<ProcessStart>().ProcessName = isWebLink ? levelInformation.UserName.Link : string.Empty;
    }

    private static bool IsWebLink(string link)
    {
        Uri uri;
        return Uri.TryCreate(link, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}

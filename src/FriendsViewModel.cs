/*
 * Fills the friend rows with either the player's friends or server search results. Opening the
 * Friends view, or searching with an empty term, shows the friends list. A non-empty term starts
 * SearchCall, which fetches, decrypts and deserializes a user collection and then shows its users.
 * In controller mode the search text comes from the Steam gamepad text box: SearchSelected opens
 * it and Update copies the entered text into the search field. UpdateShownUsers writes users into
 * the existing rows in order.
 */
using System.Collections;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class FriendsViewModel : MonoBehaviour
{
    public GameObject FriendRowsParent;

    public InputField SearchInput;

    public Button Menue;

    // Use this for initialization
    private void Start()
    {
        MainViewModel.Instance.ViewChanged += this.Instance_ViewChanged;
    }

    private void OnDestroy()
    {
        if (MainViewModel.Instance != null)
        {
            MainViewModel.Instance.ViewChanged -= this.Instance_ViewChanged;
        }
    }

    public IEnumerator SearchCall(string searchTerm)
    {
        // The request is tried up to three times, and the search term is put into the URL as
        // given.
        using (var www = new WWWExtended(3, GameLibrary.UrlHelper.ToServer(string.Format("http://203.0.113.10:9080/searchuser/{0}", searchTerm))))
        {
            yield return www.Get();
            // After a failed request, the rows keep whatever they showed before.
            if (!www.Successful)
            {
                yield break;
            }

            // The response text is decrypted first and only then deserialized into the user
            // collection.
            var result =
                GameLibrary.Persistence.ClassSerializer.Deserialize<GameLibrary.LanvoFenCommunication.UserCollection>(
                    GameLibrary.Security.StringCipher.Decrypt(
                        www.Text,
                        "<DECRYPTION_KEY>"));
            // The rows are refilled one frame after the response is parsed.
            yield return null;
            this.UpdateShownUsers(result.UserNames);
        }
    }

    public void Update()
    {
        // This runs every frame but only acts in controller mode while the Friends view is shown.
        if (ControlScheme.Instance.ControlOption == ControlOption.Controller && MainViewModel.Instance.View == View.Friends)
        {
            string text;
            // Reads the text entered in the gamepad box, up to 999 characters.
            if (SteamUtils.GetEnteredGamepadTextInput(out text, 999))
            {
                // Only new text is copied in, and focus then moves to the Menue button.
                if (this.SearchInput.text != text)
                {
                    this.SearchInput.text = text;
                    this.Menue.Select();
                }
            }
        }
    }

    public void SearchSelected()
    {
        if (ControlScheme.Instance.ControlOption == ControlOption.Controller)
        {
            // The box opens single-line with the current field text filled in and a 999-character
            // limit. Focus then leaves the field for the Menue button.
            SteamUtils.ShowGamepadTextInput(EGamepadTextInputMode.k_EGamepadTextInputModeNormal, EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine, Localization.Localizer.Instance.GetTranslation("Menue.Search"), 999, this.SearchInput.text);
            this.Menue.Select();
        }
    }
    public void Search(string searchTerm)
    {
        // A null or empty term shows the saved friends instead of querying the server.
        if(string.IsNullOrEmpty(searchTerm))
        {
            this.UpdateShownUsers(Player.CurrentPlayer.Friends);
        }
        else
        {
            this.StartCoroutine(this.SearchCall(searchTerm));
        }
    }

    private void Instance_ViewChanged(View obj)
    {
        if (obj == View.Friends)
        {
            this.UpdateShownUsers(Player.CurrentPlayer.Friends);
        }
    }

    /// <summary>
    /// Rows are filled in child order. With 3 users and 5 rows, rows 3 and 4 are cleared, and users
    /// beyond the row count are not shown.
    /// </summary>
    private void UpdateShownUsers(System.Collections.Generic.List<GameLibrary.LanvoFenCommunication.DataObjects.User> foundUsers)
    {
        var i = 0;
        var rows = this.FriendRowsParent.GetComponentsInChildren<FriendRowViewModel>();
        foreach (var item in rows)
        {
            if (foundUsers.Count > i)
            {
                item.Initalize(foundUsers[i]);
            }
            else
            {
                item.Initalize(null);
            }

            i++;
        }
    }
}

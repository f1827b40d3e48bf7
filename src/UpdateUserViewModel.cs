/*
 * Edits the current user's display name, link, YouTuber flag and email. Start loads the fields
 * from Player.CurrentPlayer.User. When the control option is Keyboard, selecting a field opens the
 * Steam gamepad text box, and every selection records which field is being edited; Update then
 * polls for the entered text and copies it into that field. UpdateUser validates the input, writes
 * it back to the user and runs the UpdateUser action. Validation errors and server errors share
 * the Error text.
 */
using System.Text.RegularExpressions;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Localization;
using GameLibrary;
using System.Collections.Generic;

public class UpdateUserViewModel : MonoBehaviour
{
    /// <summary>
    /// The user display name
    /// </summary>
    public InputField UserDisplayName;

    /// <summary>
    /// The is youtuber
    /// </summary>
    public Toggle IsYoutuber;

    /// <summary>
    /// The link
    /// </summary>
    public InputField Link;

    /// <summary>
    /// The error
    /// </summary>
    public Text Error;

    /// <summary>
    /// The email
    /// </summary>
    public InputField Email;

    /// <summary>
    /// The save
    /// </summary>
    public Button Save;

    /// <summary>
    /// The update user HTTP
    /// </summary>
    public UpdateUser UpdateUserHttp;

    /// <summary>
    /// The current input type
    /// </summary>
    private InputTypeStuff currentInputType;

    /// <summary>
    /// The selectables
    /// </summary>
    private List<Selectable> selectables = new List<Selectable>();

    /// <summary>
    /// The regex
    /// </summary>
    private Regex regex = new Regex(
        "^" +
        "(?(\")" +                      // quoted-string
        "(\".+?(?<!\\\\)\"@)|" +        // OR
        "(([0-9a-z]((\\.(?!\\.))|" +
        "[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)" +  // dot-atom
        "(?<=[0-9a-z])@))" +			// closing quoted-string
        "(?(\\[)" +						// Opening litaral domain-literal
        "(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|" +  // Or
        "(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))" +
        "$", RegexOptions.IgnoreCase);

    /// <summary>
    /// Errors the reaching server.
    /// </summary>
    public void ErrorReachingServer()
    {
        // Uses the same Error text as the validation messages in UpdateUser, so the latest message
        // replaces any earlier one.
        this.Error.text = Localizer.Instance.GetTranslation("UpdateUser.ErrorReachingServer");
    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {
        // The fields start with the saved values, so saving without edits writes those values back
        // unchanged.
        this.UserDisplayName.text = Player.CurrentPlayer.User.DisplayNameYouTuber;
        this.Link.text = Player.CurrentPlayer.User.Link;
        this.IsYoutuber.isOn = Player.CurrentPlayer.User.IsYoutuber;
        this.Email.text = Player.CurrentPlayer.User.Email;
    }

    /// <summary>
    /// Displays the name selected.
    /// </summary>
    public void DisplayNameSelected()
    {
        if (ControlScheme.Instance.ControlOption == ControlOption.Keyboard)
        {
            // Opens the overlay with the current text as its default, a 999-character limit and
            // the Menue.Search label; focus then moves to the YouTuber toggle.
            SteamUtils.ShowGamepadTextInput(EGamepadTextInputMode.k_EGamepadTextInputModeNormal, EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine, Localizer.Instance.GetTranslation("Menue.Search"), 999, this.UserDisplayName.text);
            this.IsYoutuber.Select();
        }

        // Set even when no overlay opens, so Update knows which field a later entered text belongs
        // to.
        this.currentInputType = InputTypeStuff.Name;
    }

    /// <summary>
    /// Links the selected.
    /// </summary>
    public void LinkSelected()
    {
        if (ControlScheme.Instance.ControlOption == ControlOption.Keyboard)
        {
            // Uses the same overlay as the name field, labelled with the UpdateUser.Username
            // translation; focus then jumps to Save.
            SteamUtils.ShowGamepadTextInput(EGamepadTextInputMode.k_EGamepadTextInputModeNormal, EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine, Localizer.Instance.GetTranslation("UpdateUser.Username"), 999, this.Link.text);
            this.Save.Select();
        }

        this.currentInputType = InputTypeStuff.Link;
    }

    /// <summary>
    /// Emails the selected.
    /// </summary>
    public void EmailSelected()
    {
        if (ControlScheme.Instance.ControlOption == ControlOption.Keyboard)
        {
            // Uses the same overlay, labelled with the email translation; focus then jumps to
            // Save.
            SteamUtils.ShowGamepadTextInput(EGamepadTextInputMode.k_EGamepadTextInputModeNormal, EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine, Localizer.Instance.GetTranslation("UpdateUser.Email"), 999, this.Email.text);
            this.Save.Select();
        }

        this.currentInputType = InputTypeStuff.Email;
    }

    /// <summary>
    /// Updates this instance.
    /// </summary>
    public void Update()
    {
        // Polled every frame; a field is written, and focus moved, only when the entered text
        // differs from the field's current text.
        if (ControlScheme.Instance.ControlOption == ControlOption.Keyboard)
        {
            if (this.currentInputType == InputTypeStuff.Name)
            {
                string output;
                if (SteamUtils.GetEnteredGamepadTextInput(out output, 999) && this.UserDisplayName.text != output)
                {
                    this.UserDisplayName.text = output;
                    this.IsYoutuber.Select();
                }
            }
            else if (this.currentInputType == InputTypeStuff.Link)
            {
                string output;
                if (SteamUtils.GetEnteredGamepadTextInput(out output, 999) && this.Link.text != output)
                {
                    this.Link.text = output;
                    this.Save.Select();
                }
            }
            else
            {
                // Covers Email. Because Email is the enum's first value, it is also the target
                // before any field has been selected.
                string output;
                if (SteamUtils.GetEnteredGamepadTextInput(out output, 999) && this.Email.text != output)
                {
                    this.Email.text = output;
                    this.Save.Select();
                }
            }
        }
    }

    /// <summary>
    /// Updates the user.
    /// </summary>
    public void UpdateUser()
    {
        // A link is required only for YouTubers; this check runs first, so a missing link is
        // reported before a bad email.
        if (string.IsNullOrEmpty(this.Link.text) && this.IsYoutuber.isOn)
        {
            this.Error.text = Localizer.Instance.GetTranslation("UpdateUser.Error");
            return;
        }

        // Only YouTubers must pass the pattern, which accepts a quoted or dot-separated local part
        // and either a bracketed dotted-number domain or a dotted host name.
        if (this.IsYoutuber.isOn && !this.regex.IsMatch(this.Email.text))
        {
            this.Error.text = Localizer.Instance.GetTranslation("UpdateUser.EmailError");
            return;
        }

        // The user object changes only after both checks pass, and before ExecuteAction is called.
        Player.CurrentPlayer.User.DisplayNameYouTuber = this.UserDisplayName.text;
        Player.CurrentPlayer.User.Link = this.Link.text;
        Player.CurrentPlayer.User.Email = this.Email.text;
        Player.CurrentPlayer.User.IsYoutuber = this.IsYoutuber.isOn;

        this.UpdateUserHttp.ExecuteAction();
    }

    /// <summary>
    /// The input type stuff
    /// </summary>
    public enum InputTypeStuff
    {
        /// <summary>
        /// The email
        /// </summary>
        Email,
        /// <summary>
        /// The link
        /// </summary>
        Link,
        /// <summary>
        /// The name
        /// </summary>
        Name
    }
}

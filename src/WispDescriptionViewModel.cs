using Localization;
using UnityEngine;
using UnityEngine.UI;

public class WispDescriptionViewModel : MonoBehaviour
{
    /// <summary>
    /// The last selected avatar prefab path
    /// </summary>
    public static string LastSelectedAvatarPrefabPath = string.Empty;

    /// <summary>
    /// The description text
    /// </summary>
    public Text DescriptionText;

    private void Start()
    {
        // A new scene's text is empty, so the path kept from an earlier scene is cleared.
        LastSelectedAvatarPrefabPath = string.Empty;
        // The text is filled 0.1 s after Start rather than at once.
        this.Invoke(nameof(ShowText), 0.1f);
    }

    /// <summary>
    /// Shows the text.
    /// </summary>
    public void ShowText()
    {
        var changer = FindObjectOfType<ChangeBetweenAvatars>();
        // Returns early when the avatar is unchanged, so repeated calls do not rebuild the text.
        if (LastSelectedAvatarPrefabPath == changer.CurrentAvatarInformation.PrefabPath)
        {
            return;
        }
        LastSelectedAvatarPrefabPath = changer.CurrentAvatarInformation.PrefabPath;
        this.DescriptionText.text = string.Empty;
        // The format arguments are, in order, acceleration, speed and control.
        this.DescriptionText.text = Localizer.Instance.GetTranslation("Character.Description", changer.CurrentAvatarInformation.Acceleration, changer.CurrentAvatarInformation.Speed, changer.CurrentAvatarInformation.Control);
    }
}

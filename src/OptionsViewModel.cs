using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class OptionsViewModel : MonoBehaviour
{
    /// <summary>
    /// The available resolutions
    /// </summary>
    public List<string> AvailableResolutions;

    /// <summary>
    /// The resolutions
    /// </summary>
    public Dropdown Resolutions;

    /// <summary>
    /// The languages
    /// </summary>
    public Dropdown Languages;


    /// <summary>
    /// The fullscreen
    /// </summary>
    public Toggle Fullscreen;

    /// <summary>
    /// The resoltion key values
    /// </summary>
    private Dictionary<string, Resolution> resolutionKeyValues;

    /// <summary>
    /// The music
    /// </summary>
    public AudioMixer Music;

    /// <summary>
    /// The sounds
    /// </summary>
    public AudioMixer Sounds;

    /// <summary>
    /// The music slider
    /// </summary>
    public Slider MusicSlider;

    /// <summary>
    /// The effect slider
    /// </summary>
    public Slider EffectSlider;

    /// <summary>
    /// The play offline toogle
    /// </summary>
    public Toggle PlayOfflineToogle;

    /// <summary>
    /// The play offline toogle privacy statement
    /// </summary>
    public Toggle PlayOfflineTooglePrivacyStatement;

    /// <summary>
    /// The languages
    /// </summary>
    private List<string> languages = new List<string> { "English", "German" };
    /// <summary>
    /// Starts this instance.
    /// </summary>
    private void Start()
    {
        this.AvailableResolutions = new List<string>();
        this.resolutionKeyValues = new Dictionary<string, Resolution>();

        this.Fullscreen.isOn = Screen.fullScreen;

        // Slider values are written straight to each mixer's "Master" parameter, so this range
        // applies to the mixer. Stored volumes default to 0.
        this.MusicSlider.minValue = -80;
        this.MusicSlider.maxValue = 20;
        this.EffectSlider.minValue = -80;
        this.EffectSlider.maxValue = 20;
        // Both toggles show the inverse of GDPR.TransmitData.
        this.PlayOfflineToogle.isOn = !GDPR.TransmitData;
        this.PlayOfflineTooglePrivacyStatement.isOn = !GDPR.TransmitData;
        this.MusicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 0f);
        this.EffectSlider.value = PlayerPrefs.GetFloat("EffectsVolume", 0f);

        this.Languages.AddOptions(Localizer.Instance.GetAvailableLanguages().ToList());
        this.Languages.captionText.text = Localizer.Instance.GetLanguageName();
        // IndexOf gives -1 if the current language name is not among the options.
        this.Languages.value = this.Languages.options.Select(x => x.text).ToList().IndexOf(this.Languages.captionText.text);
        var savedRes = PlayerPrefs.GetString("CurrentRes", string.Empty);
        foreach (var resolution in Screen.resolutions)
        {
            // The key text is shown in the dropdown, stored in PlayerPrefs and matched against the
            // caption when saving. Keys with the same size but different refresh rates stay
            // separate. An exact repeat of the same triple is skipped.
            var key = resolution.width + " x " + resolution.height + " | " + resolution.refreshRate;
            if (this.resolutionKeyValues.ContainsKey(key))
            {
                continue;
            }

            this.resolutionKeyValues.Add(key, resolution);
            this.AvailableResolutions.Add(key);
        }

        this.Resolutions.AddOptions(this.AvailableResolutions);

        if (!string.IsNullOrEmpty(savedRes))
        {
            // A saved key missing from this machine's list yields -1.
            this.Resolutions.value = this.Resolutions.options.Select(x => x.text).ToList().IndexOf(savedRes);
        }
    }

    /// <summary>
    /// Plays the offline.
    /// </summary>
    /// <param name="isOffline">if set to <c>true</c> [is offline].</param>
    public void PlayOffline(bool isOffline)
    {
        // Both toggles are kept in step whichever one raised the change.
        if (this.PlayOfflineToogle.isOn != isOffline)
        {
            this.PlayOfflineToogle.isOn = isOffline;
        }

        if (this.PlayOfflineTooglePrivacyStatement.isOn != isOffline)
        {
            this.PlayOfflineTooglePrivacyStatement.isOn = isOffline;
        }

        // Going offline also clears Player.Online, which HighscoreViewModel checks before sending
        // any request.
        GDPR.TransmitData = !isOffline;

        Player.Online = !isOffline;
    }

    /// <summary>
    /// Determines whether [is resolutions equal] [the specified resolution].
    /// </summary>
    /// <param name="resolution">The resolution.</param>
    /// <param name="resolution2">The resolution2.</param>
    /// <returns><c>true</c> if [is resolutions equal] [the specified resolution]; otherwise, <c>false</c>.</returns>
    private static bool AreResolutionsEqual(Resolution resolution, Resolution resolution2)
    {
        // Compares the same three values that make up the dropdown key.
        return resolution.width == resolution2.width && resolution.height == resolution2.height && resolution.refreshRate == resolution2.refreshRate;
    }

    /// <summary>
    /// Changes the language.
    /// </summary>
    public void ChangeLanguage()
    {
        // The displayed name is mapped back to a code. Picking the active language changes
        // nothing.
        var languageCode = Localizer.Instance.GetLanguageCode(this.Languages.captionText.text);
        if (languageCode == Localizer.Instance.LanguageCode)
        {
            return;
        }

        Localizer.Instance.LanguageCode = languageCode;
        // Rebuilt after LanguageCode changes, so the list and caption come from the new language's
        // state.
        this.Languages.ClearOptions();
        this.Languages.AddOptions(Localizer.Instance.GetAvailableLanguages().ToList());
        this.Languages.captionText.text = Localizer.Instance.GetLanguageName();
        this.Languages.value = this.Languages.options.Select(x => x.text).ToList().IndexOf(this.Languages.captionText.text);
    }

    /// <summary>
    /// Saves the musik.
    /// </summary>
    public void SaveMusik()
    {
        PlayerPrefs.SetFloat("MusicVolume", this.MusicSlider.value);
        this.Music.SetFloat("Master", this.MusicSlider.value);
    }

    /// <summary>
    /// Saves the effects.
    /// </summary>
    public void SaveEffects()
    {
        PlayerPrefs.SetFloat("EffectsVolume", this.EffectSlider.value);
        this.Sounds.SetFloat("Master", this.EffectSlider.value);
    }

    /// <summary>
    /// Saves the resolution.
    /// </summary>
    public void SaveResolution()
    {
        // Applies only when the caption is a known key and either the mode or the fullscreen flag
        // differs from the current screen. The choice is stored and flushed before the switch.
        if (this.resolutionKeyValues.ContainsKey(this.Resolutions.captionText.text)
            && (!AreResolutionsEqual(this.resolutionKeyValues[this.Resolutions.captionText.text], Screen.currentResolution) || this.Fullscreen.isOn != Screen.fullScreen))
        {
            PlayerPrefs.SetString("CurrentRes", this.Resolutions.captionText.text);
            PlayerPrefs.Save();
            Screen.SetResolution(
                this.resolutionKeyValues[this.Resolutions.captionText.text].width,
                this.resolutionKeyValues[this.Resolutions.captionText.text].height,
                this.Fullscreen.isOn,
                this.resolutionKeyValues[this.Resolutions.captionText.text].refreshRate);
        }
    }
}

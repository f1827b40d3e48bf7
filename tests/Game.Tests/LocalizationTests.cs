/*
 * Tests the Localizer singleton, text components that translate themselves, the options language
 * switch, and TranslationManager loading a saved language. The constructor resets the host and
 * gives each test its own persistent data folder under the system temp path, and Dispose resets
 * the host again. Translated texts are wired by setting their private serialized fields through
 * reflection. Several checks compare against Localizer.Instance.GetTranslation instead of fixed
 * German strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets;
using GameLibrary.Localization;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityExtension.Localization;
using UnityExtension.Persistence;
using Xunit;
using static SceneObjects;

public class LocalizationTests : IDisposable
{
    public LocalizationTests()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "localization-" + Guid.NewGuid()));
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    [Fact]
    public void LocalizerTranslatesWithParametersAndFallsBackToEnglish()
    {
        // No instance exists until a Localizer component is added.
        Assert.Null(Localizer.Instance);
        new GameObject("Localizer").AddComponent<Localizer>();
        var localizer = Localizer.Instance;

        Assert.Equal("en-us", localizer.LanguageCode);
        // The parameter 3 is inserted into the English text. An unknown key gives an empty string.
        Assert.Equal("Next level in 3 seconds", localizer.GetTranslation("Countdown.Explanation", 3));
        Assert.Equal(string.Empty, localizer.GetTranslation("No.Such.Key"));
        // With fr-fr selected, the same English text is still returned.
        localizer.LanguageCode = "fr-fr";
        Assert.Equal("Next level in 3 seconds", localizer.GetTranslation("Countdown.Explanation", 3));
        Assert.Equal("English", localizer.GetTranslation("Options.Language.key.en-us"));
    }

    [Fact]
    public void SwitchingTheLanguageInTheOptionsRetranslatesTheTexts()
    {
        new GameObject("Localizer").AddComponent<Localizer>();
        var go = new GameObject("Texts");
        go.SetActive(false);
        var plain = Translated(go, "Menue.Search", null);
        // Shown with the translation of the steam key Menue.Search, so it must equal the plain
        // text.
        var steam = Translated(go, "Highscore.World", "Menue.Search");
        var withParameter = Translated(go, "Highscore.World", null, "2");
        var dash = go.AddComponent<TranslateDashExplanation>();
        dash.BeforeA = go.AddComponent<TextMesh>();
        dash.AfterA = new GameObject("AfterA").AddComponent<TextMesh>();
        dash.BeforeStick = new GameObject("BeforeStick").AddComponent<TextMesh>();
        dash.AfterStick = new GameObject("AfterStick").AddComponent<TextMesh>();
        var options = Options();
        go.SetActive(true);
        // Two frames let the components run their first translation.
        EngineHost.Step(2);

        Assert.Equal(new[] { "English", "German" }, options.Languages.options.Select(x => x.text));
        Assert.Equal("English", options.Languages.captionText.text);
        var english = new[] { plain.text, steam.text, withParameter.text, dash.BeforeA.text, dash.AfterA.text, dash.BeforeStick.text, dash.AfterStick.text };
        // The last four are the dash explanation texts, and AfterStick stays empty in English.
        Assert.Equal(new[] { "Press ", " to dash", "Aim with ", string.Empty }, english.Skip(3));
        Assert.Equal(plain.text, steam.text);
        Assert.Equal(Localizer.Instance.GetTranslation("Highscore.World", "2"), withParameter.text);

        // Selecting index 1 and applying it stores de-de in PlayerPrefs, relabels the dropdown in
        // German and retranslates texts that are already shown.
        options.Languages.value = 1;
        options.ChangeLanguage();

        Assert.Equal("de-de", PlayerPrefs.GetString("LanguageCode", null));
        Assert.Equal("Deutsch", options.Languages.captionText.text);
        Assert.Equal(new[] { "Englisch", "Deutsch" }, options.Languages.options.Select(x => x.text));
        Assert.Equal(Localizer.Instance.GetTranslation("Menue.Search"), plain.text);
        Assert.NotEqual(english[0], plain.text);
        Assert.Equal(plain.text, steam.text);
        Assert.Equal("Drücke ", dash.BeforeA.text);
        Assert.Equal("Ziele mit ", dash.BeforeStick.text);
        Assert.Equal("de-de", Localizer.Instance.GetLanguageCode("Deutsch"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TranslationManagerReadsTheLanguagesFileAndRejectsAnUnknownKey()
    {
        var german = new TranslationManager { LanguageCode = "de-de" };
        german.Translations.Add(new Translation { Key = "Hello", Tranlsation = "Hallo" });
        // Saved under its Name, so that the second manager can load it when its LanguageCode
        // changes.
        GameSaveManager.Save(german, german.Name);
        var manager = new TranslationManager();
        manager.Translations.Add(new Translation { Key = "Hello", Tranlsation = "Hello" });
        var changed = new List<string>();
        manager.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        // Loading replaces the existing translation and raises PropertyChanged once, for
        // LanguageCode only. An unknown key then throws.
        manager.LanguageCode = "de-de";

        Assert.Equal("Hallo", manager.Translations[0].Tranlsation);
        Assert.Equal("Hallo", manager.GetTranslation("Hello").Tranlsation);
        Assert.Equal(new[] { "LanguageCode" }, changed);
        Assert.Throws<MissingTranslationException>(() => manager.GetTranslation("Bye"));
    }

    private static Text Translated(GameObject parent, string key, string steamKey, params string[] parameters)
    {
        var text = new GameObject(key).AddComponent<Text>();
        var translated = parent.AddComponent<SetTranslatedText>();
        Set(translated, "translationKey", key);
        Set(translated, "steamTranslationKey", steamKey);
        Set(translated, "text", text);
        Set(translated, "parameter", parameters.ToList());
        return text;
    }

    /// <summary>Sets a serialized private field as the scene file would.</summary>
    private static void Set(object target, string field, object value)
    {
        // GetField returns null for a misspelled name, so SetValue then fails with a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}

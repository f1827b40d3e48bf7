/*
 * Loads all translations from a serialized "Translations" text resource into a key lookup and
 * returns strings in the language code stored in PlayerPrefs. Each key holds one value per
 * language code. When the current language is missing, the value whose code contains "en" is used,
 * and an unknown key returns an empty string. Language names are themselves translations under
 * keys prefixed "Options.Language.key.", which lets the options screen list languages and map a
 * chosen name back to its code. Because the component also runs in edit mode, an inspector toggle
 * copies the serialized translations to the clipboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Persistence;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// These classes define the serialized shape that Awake reads and Copy writes.
    /// </summary>
    [Serializable]
    public class TranslationKey
    {
        public string Key;
        public List<TranslationValue> TranslationValues;
    }

    [Serializable]
    public class TranslationValue
    {
        public string LanguageCode;
        public string Value;
    }

    [Serializable]
    public class Translations
    {
        public List<TranslationKey> TranslationKeys;
    }

    [ExecuteInEditMode]
    public class Localizer : MonoBehaviour
    {
        [SerializeField]
        private Translations translations;
        [SerializeField]
        public bool copyToClip;

        private Dictionary<string, List<TranslationValue>> translationKeyValueRelation;

        private static Localizer instance;
        /// <summary>
        /// Finds the scene's Localizer on first use and caches it; when none exists it logs a
        /// warning and returns null, and SetTranslatedText waits until that changes.
        /// </summary>
        public static Localizer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<Localizer>();
                    if (instance == null)
                    {
                        Debug.LogWarning("You need to have a Localizer in your scene to be able to use translations!");
                    }
                }
                return instance;
            }
        }

        public event Action<string> LanguageChanged;

        public string LanguageCode
        {
            // Defaults to "en-us" until a language has been chosen.
            get { return PlayerPrefs.GetString("LanguageCode", "en-us"); }
            set
            {
                PlayerPrefs.SetString("LanguageCode", value);
                // Copying the delegate first means a handler removed between the check and the
                // call cannot cause a null invocation.
                var handler = LanguageChanged;
                if (handler != null) handler(value);
            }
        }

        public Translations Translations
        {
            get { return translations; }
            set { translations = value; }
        }

        public void Awake()
        {
            Translations =
                ClassSerializer.Deserialize<Translations>(Resources.Load<TextAsset>("Translations").text);

            // Dictionary.Add throws on a repeated key, so each key must appear only once in the
            // resource.
            translationKeyValueRelation = new Dictionary<string, List<TranslationValue>>();
            foreach (var translationKey in Translations.TranslationKeys)
            {
                translationKeyValueRelation.Add(translationKey.Key, translationKey.TranslationValues);
            }
        }

        public string GetLanguageName()
        {
            return GetTranslation("Options.Language.key." + LanguageCode);
        }

        public IEnumerable<string> GetAvailableLanguages()
        {
            return Translations.TranslationKeys
               .Where(x => x.Key.StartsWith("Options.Language.key"))
               .Select(x => x.TranslationValues.FirstOrDefault(y => y.LanguageCode == LanguageCode).Value);
        }

        public string GetLanguageCode(string languageName)
        {
            return Translations.TranslationKeys
               .Where(x => x.Key.StartsWith("Options.Language.key"))
               .FirstOrDefault(x => x.TranslationValues.FirstOrDefault(y => y.LanguageCode == LanguageCode).Value == languageName).Key.Replace("Options.Language.key.", string.Empty);
        }

        public string GetTranslation(string key, params object[] parameter)
        {
            if (translationKeyValueRelation.ContainsKey(key))
            {
                var translationValue = translationKeyValueRelation[key].FirstOrDefault(x => x.LanguageCode == LanguageCode);
                if (translationValue == null)
                {
                    if (parameter != null && parameter.Any())
                    {
                        return string.Format(translationKeyValueRelation[key].FirstOrDefault(x => x.LanguageCode.Contains("en")).Value, parameter);
                    }
                    return translationKeyValueRelation[key].FirstOrDefault(x => x.LanguageCode.Contains("en")).Value;
                }

                // string.Format runs only when parameters are given, so values containing literal
                // braces are shown unchanged when there are none.
                if (parameter != null && parameter.Any())
                {
                    return string.Format(translationValue.Value, parameter);
                }
                return translationValue.Value;
            }
            return string.Empty;
        }

        public void Update()
        {
            if (copyToClip)
            {
                // Clearing the flag before copying makes the toggle act as a one-shot button.
                copyToClip = false;
                Copy();
            }
        }

        public void Copy()
        {
            GUIUtility.systemCopyBuffer = ClassSerializer.Serialize(Translations);
        }
    }
}

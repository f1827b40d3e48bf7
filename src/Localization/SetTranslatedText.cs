/*
 * Fills a UI Text with the Localizer translation for its key, optionally at start and again on
 * every language change. Start waits frame by frame until a Localizer exists, then translates and
 * subscribes as configured. OnDestroy unsubscribes under the same setting. A non-empty
 * steamTranslationKey takes precedence over translationKey.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Localization
{
    public class SetTranslatedText : MonoBehaviour
    {
        [SerializeField]
        private string steamTranslationKey;
        [SerializeField]
        private string translationKey;
        [SerializeField]
        private Text text;
        /// <summary>
        /// These strings are passed as format arguments; if the list is null or empty, the
        /// translation is used without formatting.
        /// </summary>
        [SerializeField]
        private List<string> parameter;
        [SerializeField]
        private bool translateOnStart = true;
        [SerializeField]
        private bool translateWhenLanguageChanged = true;

        private void Start()
        {
            StartCoroutine(OnStart());
        }

        public IEnumerator OnStart()
        {
            while (Localizer.Instance == null)
            {
                yield return null;
            }
            if (translateOnStart)
            {
                TranslateText();
            }
            if (translateWhenLanguageChanged)
            {
                Localizer.Instance.LanguageChanged += languageChanged;
            }

        }

        private void languageChanged(string languageCode)
        {
            TranslateText();
        }

        /// <summary>
        /// Runs in the editor when the component is added and picks up a Text on the same object.
        /// </summary>
        private void Reset()
        {
            text = GetComponent<Text>();
        }

        public void TranslateText()
        {
            text.text = Localizer.Instance.GetTranslation(GetPlatformSpecificTranslationKey(), parameter != null ? parameter.ToArray() : null);
        }

        private string GetPlatformSpecificTranslationKey()
        {
            if (!string.IsNullOrEmpty(steamTranslationKey))
            {
                return steamTranslationKey;
            }
            return translationKey;
        }

        public void TranslateText(string translationKey, params object[] parameters)
        {
            text.text = Localizer.Instance.GetTranslation(GetPlatformSpecificTranslationKey(), parameters);
        }

        private void OnDestroy()
        {
            // Skips unsubscribing when no Localizer can be found, such as during scene teardown.
            if (translateWhenLanguageChanged && Localizer.Instance != null)
            {
                Localizer.Instance.LanguageChanged -= languageChanged;
            }
        }
    }
}

/*
 * Fills four TextMesh pieces from two localized strings, each split around a "{0}" placeholder.
 * The text is set once in Start and again on every Localizer LanguageChanged event. The handler is
 * removed in OnDestroy if the Localizer still exists.
 */
using System;
using Localization;
using UnityEngine;

namespace Assets {
    public class TranslateDashExplanation : MonoBehaviour {
        #region Setup

        public TextMesh BeforeA;
        public TextMesh AfterA;
        public TextMesh BeforeStick;
        public TextMesh AfterStick;

        public void Start()
        {
            SetText();
            Localizer.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged (string obj)
        {
            SetText();
        }

        /// <summary>
        /// A string such as "Press {0} now" splits into "Press " and " now". At least one "{0}"
        /// must be present for index 1 to exist. Any pieces after a second "{0}" are ignored.
        /// </summary>
        private void SetText()
        {
            var splits = Localizer.Instance.GetTranslation ("Dash.Explanation.1").Split (new string[] { "{0}" }, StringSplitOptions.None);
            BeforeA.text = splits [0];
            AfterA.text = splits [1];


            // The second string fills the pair around the stick placeholder in the same way.
            var splits2 = Localizer.Instance.GetTranslation ("Dash.Explanation.2").Split (new string[] { "{0}" }, StringSplitOptions.None);
            BeforeStick.text = splits2 [0];
            AfterStick.text = splits2 [1];
        }

        public void OnDestroy()
        {
            // The Localizer singleton may already be destroyed at teardown, so it is checked
            // before unsubscribing.
            if (Localizer.Instance != null)
            {
                Localizer.Instance.LanguageChanged -= Instance_LanguageChanged;
            }
        }
        #endregion
    }
}

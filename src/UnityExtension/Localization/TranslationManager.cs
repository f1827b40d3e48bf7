/*
 * Holds one language's list of Translation entries and, when LanguageCode changes, reloads each
 * entry's text from the stored file for that language. Name and LanguageCode are excluded from XML
 * serialization, so only the list is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using GameLibrary.Binding;
using GameLibrary.Extensions;
using GameLibrary.Localization;
using UnityExtension.Persistence;

namespace UnityExtension.Localization
{
    /// <summary>
    /// This class saves all Translations in one File
    /// </summary>
    public class TranslationManager : NotifyPropertyChangedBase
    {
        private List<Translation> translations = new List<Translation>();
        public List<Translation> Translations { get { return translations; }  set { this.translations = value; } }

        [XmlIgnore]
        public string Name
        {
            // A language code of "de" gives "Translation_de.trn".
            get { return "Translation_" + this.LanguageCode + ".trn"; }
        }

        private string mLanguageCode;
        [XmlIgnore]
        public string LanguageCode
        {
            get { return this.mLanguageCode; }
            set
            {
                // The code must be stored before the loop, because GetTranslation finds its file
                // through Name, which reads this field.
                this.mLanguageCode = value;
                this.NotifyPropertyChanged("LanguageCode");

                for (int i = 0; i < this.translations.Count; i++)
                {
                    var translation = this.translations[i];

                    // Only the text is copied into the existing entry. A key missing from the new
                    // file throws and stops the loop, leaving the earlier entries already
                    // switched.
                    translation.Tranlsation = GetTranslation(translation.Key).Tranlsation;
                }
            }
        }

        public Translation GetTranslation(string key)
        {
            // GameSaveManager.Load runs on every call, so the LanguageCode setter loads once per
            // entry.
            var translationManager = GameSaveManager.Load<TranslationManager>(Name);

            // Keys match case-sensitively by ordinal comparison; if a key appears twice, the first
            // match wins.
            var translation = translationManager.Translations.FirstOrDefault(x => x.Key.Equals(key, StringComparison.Ordinal));

            if (translation != null)
                return translation;

            throw new MissingTranslationException(key, this.mLanguageCode);
        }
    }
}

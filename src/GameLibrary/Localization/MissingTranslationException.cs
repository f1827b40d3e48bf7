using System;

namespace GameLibrary.Localization
{
    /// <summary>
    /// Thrown when a language has no translation for a key.
    /// </summary>
    public class MissingTranslationException : Exception
    {
        public MissingTranslationException(string key, string languageCode)
            : base("No translation for key '" + key + "' in language '" + languageCode + "'.")
        {
        }
    }
}

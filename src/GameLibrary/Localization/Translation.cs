namespace GameLibrary.Localization
{
    /// <summary>
    /// One translated text and the key it is looked up by.
    /// </summary>
    public class Translation
    {
        public string Key { get; set; }

        public string Tranlsation { get; set; }
    }
}

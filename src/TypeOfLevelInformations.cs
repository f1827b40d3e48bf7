/// <summary>
/// The kind of level informations kept for a level; the name ends its local save file.
/// </summary>
public enum TypeOfLevelInformations
{
    /// <summary>
    /// Runs with their ghost recordings.
    /// </summary>
    GhosData,

    /// <summary>
    /// Best times.
    /// </summary>
    Highscores
}

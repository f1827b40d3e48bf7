using UnityExtension.Persistence;

/// <summary>
/// A recorded run: the scene it was played in and its recording.
/// </summary>
public class GhostSession
{
    public string SceneName { get; set; }

    public GhostRecording GhostRecording { get; set; }

    /// <summary>
    /// The session saved under that file name, or null when there is none.
    /// </summary>
    public static GhostSession Load(string fileName)
    {
        return GameSaveManager.Load<GhostSession>(fileName);
    }

    /// <summary>
    /// Saves the session under that file name, for Load.
    /// </summary>
    public void Save(string fileName)
    {
        GameSaveManager.Save(this, fileName);
    }
}

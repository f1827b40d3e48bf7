using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The positions of a run, sampled every DeltaTime seconds, and the recorded actions of its
/// scene.
/// </summary>
public class GhostRecording
{
    /// <summary>
    /// An empty recording, for the XmlSerializer.
    /// </summary>
    public GhostRecording()
    {
        this.PlayerPositions = new List<Vector3>();
        this.SerializedActionsCollection = new List<SerializedActions>();
    }

    public GhostRecording(string avatarName, string sceneName, float deltaTime)
        : this()
    {
        this.AvatarName = avatarName;
        this.SceneName = sceneName;
        this.DeltaTime = deltaTime;
    }

    /// <summary>
    /// Resources path of the avatar prefab; the ghost's prefab is this path plus "Ghost".
    /// </summary>
    public string AvatarName { get; set; }

    public string SceneName { get; set; }

    /// <summary>
    /// Seconds between two positions.
    /// </summary>
    public float DeltaTime { get; set; }

    public List<Vector3> PlayerPositions { get; set; }

    /// <summary>
    /// The actions of the scene, each with its recorded executions.
    /// </summary>
    public List<SerializedActions> SerializedActionsCollection { get; set; }
}

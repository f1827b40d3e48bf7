using System;
using System.Collections.Generic;
using GameLibrary;
using UnityEngine;

/// <summary>
/// Describes an obstacle prefab for level generation; saved as one XML file per obstacle under
/// Resources/ObstacleInformationData.
/// </summary>
[Serializable]
public class ObstacleInformationDataObject
{
    /// <summary>
    /// Identifies the obstacle; it also names its file.
    /// </summary>
    public string Guid;

    /// <summary>
    /// Resources path of the obstacle prefab.
    /// </summary>
    public string PrefabPath;

    public int Difficulty;

    public List<ObstacleType> ObstacleTypes = new List<ObstacleType>();

    /// <summary>
    /// The shape (the sum of the dock sides) of the tiles the obstacle fits in.
    /// </summary>
    public DockPoint CompatableTile;

    /// <summary>
    /// Loads and instantiates the prefab.
    /// </summary>
    public GameObject Instantiate()
    {
        return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(this.PrefabPath));
    }
}

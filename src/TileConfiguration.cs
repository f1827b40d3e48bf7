/*
 * Names a tile prefab by its Resources path with the sides it can dock on; Instantiate loads and
 * clones it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TileConfiguration
{
    [SerializeField]
    public string FullPath;
    
    [SerializeField]
    public List<DockPoint> DockPoints;

    public GameObject Instantiate()
    {
        return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(FullPath));
    }
}

/*
 * Serializable description of one selectable avatar: prefab path, name, three stats from 1 to 5
 * and ability text.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class AvatarInformation
{
    public string PrefabPath;

    public string Name;

    [Range(1, 5)]
    public int Acceleration;

    [Range(1, 5)]
    public int Speed;

    [Range(1, 5)]
    public int Control;

    public string AbilityDescription;

    /// <summary>
    /// The preview path is not written to XML. It is derived by appending "Preview", so
    /// "Avatars/Fox" gives "Avatars/FoxPreview".
    /// </summary>
    [XmlIgnore]
    public string PrefabPathPreviewPath
    {
        get
        {
            return PrefabPath + "Preview";
        }
    }
}

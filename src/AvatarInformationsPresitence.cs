/*
 * Reads and writes the avatar list. Load deserializes the TextAsset named AvatarInformation from
 * Resources, and Save writes the list to that asset's file under Assets\Resources.
 */
using System.Collections.Generic;
using GameLibrary.Persistence;
using UnityEngine;
using UnityExtension.Persistence;

public static class AvatarInformationsPresitence
{
    public const string FileName = "AvatarInformation.xml";

    private const string RelativePathToFile = @"Assets\Resources\" + FileName;

    public static List<AvatarInformation> Load()
    {
        // Resources.Load takes the name without its extension, so this reads the same file that
        // FileName names.
        return ClassSerializer.Deserialize<List<AvatarInformation>>(Resources.Load<TextAsset>("AvatarInformation").text);
    }

    public static void Save(List<AvatarInformation> avatarInformations)
    {
        GameSaveManager.SaveToPath(avatarInformations, RelativePathToFile);
    }
}

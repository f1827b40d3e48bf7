/*
 * Cycles the player's selected avatar through the avatar list. Execute moves to the next index and
 * Stop to the previous one, each storing that prefab path in Player.CurrentPlayer.SelectedAvatar.
 */
using GameLibrary;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class ChangeBetweenAvatars : ActionBase
{
    private List<AvatarInformation> avatarInformations;
    private int currentIndex;

    public List<string> AvatarNames
    {
        get
        {
            // The list loads once on first access, but each read still builds a new list of prefab
            // paths.
            if (avatarInformations == null)
            {
                avatarInformations = AvatarInformationsPresitence.Load();
            }

            return avatarInformations.Select(x => x.PrefabPath).ToList();
        }
    }

    public AvatarInformation CurrentAvatarInformation
    {
        get
        {
            // Reads the cached list directly, so AvatarNames must have been read first, as Start
            // does.
            return avatarInformations[currentIndex];
        }
    }

    protected override bool Execute()
    {
        currentIndex = AvatarNames.NextIndex(currentIndex);
        Player.CurrentPlayer.SelectedAvatar = AvatarNames[currentIndex];
        return true;
    }

    public void Start()
    {
        // A saved avatar that is not in the list starts at the first avatar.
        currentIndex = Math.Max(0, AvatarNames.IndexOf(Player.CurrentPlayer.SelectedAvatar));
    }

    protected override bool Stop()
    {
        currentIndex = AvatarNames.PreviousIndex(currentIndex);
        Player.CurrentPlayer.SelectedAvatar = AvatarNames[currentIndex];
        return true;
    }
}

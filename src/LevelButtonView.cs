/*
 * Shows the star objects on a level-selection button to match the stars the current player earned
 * for that level; nothing changes when the player has no record for the level.
 */
using System.Collections.Generic;
using GameLibrary;
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonView : MonoBehaviour
{
    public LevelSelection LoadLevel;

    public Button Button;

    public List<GameObject> Stars;

    public View EnabledView = View.LevelSelection;

    public void Start()
    {
        var level = Player.CurrentPlayer.GetLevel(this.LoadLevel.LevelName);
        if (level == null)
        {
            return;
        }

        for (int i = 0; i < level.Stars; i++)
        {
            if (Stars.Count > i)
            {
                Stars[i].SetActive(true);
            }
        }
    }
}

/*
 * Stores LevelName as the current player's selected level. LoadLevel with LevelSelectedByplayer
 * later reads that value to pick a scene.
 */
using GameLibrary;
using GameLibrary.Persistence;
using GameLibrary.Persistence.Core;
using GameLibrary.WillGlowTheWisp;
using GameLibrary.WillGlowTheWisp.Steam;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelection : ActionBase
{
    public string LevelName;
    protected override bool Execute()
    {
        Player.CurrentPlayer.CurrentSelectedLevel = LevelName;
        return true;
    }
}

/*
 * Loads a recorded ghost session from the named file into the current player, then loads the scene
 * that session was recorded in.
 */
using Assets.Scripts;
using GameLibrary.ErsteKlasse;
using GameLibrary.LanvoFenCommunication.DataObjects;
using GameLibrary.WillGlowTheWisp;
using GameLibrary.WillGlowTheWisp.Outsourced;
using UnityEngine;
using UnityExtension.SceneManagement;

public class PlayGhostSession : ActionBase
{
    public string FileName;

	protected override bool Execute()
	{
        Player.CurrentPlayer.GhostSession = GhostSession.Load(FileName);

        // The scene name comes from the session just loaded, so the load above must happen first.
        LoadLevelManager.Instance.LoadLevel(Player.CurrentPlayer.GhostSession.SceneName, true);

        return true;
    }
}

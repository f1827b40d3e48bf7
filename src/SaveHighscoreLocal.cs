/*
 * Stamps the current level's result with the current user and saves it locally, at the level's
 * path, through the highscore-typed level information helper.
 */
using Assets.Scripts;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveHighscoreLocal : ActionBase
{
    private LevelInformationCollectionHelper helper = new LevelInformationCollectionHelper(TypeOfLevelInformations.Highscores);

	protected override bool Execute()
	{
        Player.CurrentPlayer.CurrentLevel.UserName = Player.CurrentPlayer.User;

        helper.SaveLevelInformation(Player.CurrentPlayer.CurrentLevel, Player.CurrentPlayer.CurrentLevel.Path);

        return true;
    }
}

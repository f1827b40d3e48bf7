/*
 * Serializes the current player's in-progress ghost recording into the current level's data. It
 * can also write the whole session to a named file and store the level information locally under
 * the current user.
 */
using Assets.Scripts;
using GameLibrary.Persistence;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;

public class SaveGhostSession : ActionBase
{
    public string FileName;

    public bool SaveLocal;
    private LevelInformationCollectionHelper helper = new LevelInformationCollectionHelper(TypeOfLevelInformations.GhosData);

	protected override bool Execute()
	{
        var ghostSession = Player.CurrentPlayer.CurrentlyRecordingGhostSession;
        // Relies on a session already created by the recording action. The serialized recording is
        // stored even when no file name is set.
        Player.CurrentPlayer.CurrentLevel.SerializedGhostInformation = ClassSerializer.Serialize(ghostSession.GhostRecording);
        if (!string.IsNullOrEmpty(FileName))
        {
            ghostSession.Save(FileName);
        }

        if(SaveLocal)
        {
            // The user is stamped on the level before saving so the stored entry names its owner.
            Player.CurrentPlayer.CurrentLevel.UserName = Player.CurrentPlayer.User;
            helper.SaveLevelInformation(Player.CurrentPlayer.CurrentLevel, Player.CurrentPlayer.CurrentLevel.Path);
        }

        return false;
    }
}

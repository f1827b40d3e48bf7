/*
 * Sets the linked TrackSendScreen's name to the active scene's name, runs it, and reports success
 * whatever it returns.
 */
using UnityEngine;
using GameLibrary;

public class TrackSendCurrentLevelAsScreen : ActionBase
{
    public TrackSendScreen TrackSendScreen;

    protected override bool Execute()
    {
        TrackSendScreen.ScreenName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        TrackSendScreen.ExecuteAction();
        return true;
    }
}

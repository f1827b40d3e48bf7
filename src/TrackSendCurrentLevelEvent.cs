/*
 * Counts another try for the active scene and sends an analytics event through the linked
 * TrackSendEvent. The event carries the player name as category, the scene name as action, and the
 * level's start count as value.
 */
using UnityEngine;

public class TrackSendCurrentLevelEvent : ActionBase
{
    public TrackSendEvent TrackSendEvent;
    public string EventLabel = "Level Loaded";


    protected override bool Execute()
    {
        Player.CurrentPlayer.IncreaseTries(UnityEngine.SceneManagement.SceneManager.GetActiveScene().path);

        TrackSendEvent.EventCategory = Player.CurrentPlayer.PlayerName;
        TrackSendEvent.EventAction = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        TrackSendEvent.EventLabel = EventLabel;
        TrackSendEvent.EventValue = Player.CurrentPlayer.CurrentLevel.TimesLevelStarted;

        return TrackSendEvent.ExecuteAction();
    }

}

/*
 * Records the player's position at a fixed interval into a new ghost session on the current
 * player. Recording starts on Execute and stops one second after the level-finished event.
 */
using UnityEngine;
using Assets.Scripts;
using UnityEngine.SceneManagement;

public class RecordGhostInformation : ActionBase
{
    public float DeltaTime;

    private Transform playerTransform;

    public void Start()
    {
        GameEvents.Instance.LevelFinished += Instance_LevelFinished;
    }

    private void Instance_LevelFinished()
    {
        // Recording continues for one second after the level ends, then the repeating call is
        // cancelled.
        Invoke("StopRecording", 1.0f);
    }

    public void StopRecording()
    {
        this.CancelInvoke("RecordFrame");
    }

	protected override bool Execute()
	{
        // Cancelling first keeps a second Execute from running two repeating recorders into the
        // same session.
        this.CancelInvoke("RecordFrame");
        Player.CurrentPlayer.CurrentlyRecordingGhostSession = new GhostSession();
        Player.CurrentPlayer.CurrentlyRecordingGhostSession.GhostRecording = new GhostRecording(Player.CurrentPlayer.SelectedAvatar, SceneManager.GetActiveScene().name, DeltaTime);
        Player.CurrentPlayer.CurrentlyRecordingGhostSession.SceneName = SceneManager.GetActiveScene().name;

        // Needs an object tagged Player in the scene. RecordFrame reads this cached transform at
        // every interval.
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        // The first frame is recorded immediately, then one every DeltaTime seconds.
        InvokeRepeating("RecordFrame", 0, DeltaTime);

		return true;
    }

    public void RecordFrame()
    {
        Player.CurrentPlayer.CurrentlyRecordingGhostSession.GhostRecording.PlayerPositions.Add(playerTransform.position);
    }

    public void OnDestroy()
    {
        // Removes the event handler and cancels any StopRecording already scheduled by it.
        GameEvents.Instance.LevelFinished -= Instance_LevelFinished;
        CancelInvoke("StopRecording");
    }
}

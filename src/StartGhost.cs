/*
 * Replays a recorded run as a ghost next to the player. Execute trims a copy of the recorded
 * positions to the current level time, spawns the avatar's ghost prefab, and schedules
 * UpdateNextPosition every DeltaTime seconds. Each call to UpdateNextPosition starts a new
 * segment, and Update lerps the ghost along it. The level-finished and player-died events freeze
 * the ghost and unsubscribe. When the recording runs out, the ghost is removed, and in challenge
 * mode the player is killed.
 */
using UnityEngine;
using GameLibrary;
using System.Linq;
using System;
using GameLibrary.Persistence;

public class StartGhost : ActionBase
{
    #region Fields
    GhostRecording _ghostRecording = null;
    Transform ghostTransform = null;
    /// <summary>
    /// This and lastPosition are the two ends of the current segment that Update interpolates
    /// between.
    /// </summary>
    Vector3 nextPosition;

    Vector3 lastPosition;
    /// <summary>
    /// When not empty, this replaces the player's ghost session and turns on playback even if
    /// ghosting is off.
    /// </summary>
    public string ChallengeXmlString = null;

    /// <summary>
    /// Progress from 0 to 1 along the current segment; UpdateNextPosition resets it to 0.
    /// </summary>
    float currentLerp = 0f;

    bool ghostFinished = false;
    /// <summary>
    /// Freezes Update's interpolation after the run ends, the level finishes or the player dies.
    /// </summary>
    bool skipUpdate = false;

    #endregion

    #region Public Methods

    public void Start()
    {
        // OnDestroy removes both subscriptions, and both handlers call it, so once either handler
        // fires, neither fires again.
        GameEvents.Instance.LevelFinished += Instance_LevelFinished;
        GameEvents.Instance.PlayerDied += Instance_PlayerDied;
    }

    #endregion

    #region Events

    /// <summary>
    /// Freezes the ghost and stops its particles from looping, but leaves the ghost object in the
    /// scene.
    /// </summary>
    void Instance_PlayerDied()
    {
        if (ghostTransform != null && ghostTransform.gameObject != null)
        {
            skipUpdate = true;

            var particleSystems = ghostTransform.GetComponentsInChildren<ParticlePlayground.PlaygroundParticlesC>();

            foreach (var particleSystem in particleSystems)
            {
                particleSystem.loop = false;
            }
        }

        OnDestroy();
    }

    void DestroyGhost()
    {

        if (ghostTransform != null && ghostTransform.gameObject != null)
        {

            ghostTransform.gameObject.DestroyEverywhere();
        }
    }

    void Instance_LevelFinished()
    {
        if (ghostTransform != null && ghostTransform.gameObject != null)
        {
            // The achievement is granted only when ghosting against the player's own session with
            // Steam initialized.
            if (Player.CurrentPlayer.Ghosting && Player.CurrentPlayer.GhostSession != null && SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.SetAchievement("Achievement.BeatTheGhost");
                Steamworks.SteamUserStats.StoreStats();
            }

            skipUpdate = true;

            DestroyCurrentGhost();
        }

        OnDestroy();
    }
    #endregion

    #region Private Methods

    void DestroyCurrentGhost()
    {
        ghostTransform.gameObject.DestroyEverywhere();
    }

    #endregion

    #region Abstract Methods

    protected override bool Execute()
    {

        //cancel action in every case...

        CancelInvoke("UpdateNextPosition");

        var currentPlayTime = Time.timeSinceLevelLoad;

        // A challenge XML string, if present, overrides this session.
        var ghostSession = Player.CurrentPlayer.GhostSession;

        if (!string.IsNullOrEmpty(ChallengeXmlString))
        {
            ghostSession = ClassSerializer.Deserialize<GhostSession>(ChallengeXmlString);
        }

        // Only one ghost exists at a time; executing again replaces the current one.
        if (ghostTransform != null && ghostTransform.gameObject != null)
        {
            DestroyCurrentGhost();
        }

        if (Player.CurrentPlayer.Ghosting || !string.IsNullOrEmpty(ChallengeXmlString))
        {
            if (ghostSession != null)
            {
                skipUpdate = false;

                var tempGhostRecording = new GhostRecording(ghostSession.GhostRecording.AvatarName, ghostSession.GhostRecording.SceneName, ghostSession.GhostRecording.DeltaTime);
                // Trimming works on this new list, so the session's own positions stay intact.
                tempGhostRecording.PlayerPositions = ghostSession.GhostRecording.PlayerPositions.ToList();

                // Counts the recording steps already elapsed. At 3.55 s with DeltaTime 0.1,
                // elapsedSteps is 35.5 and the loop drops 36 positions. It stops removing once the
                // list is empty.
                var elapsedSteps = currentPlayTime / tempGhostRecording.DeltaTime;

                for (int i = 0; i < elapsedSteps; i++)
                {
                    if (tempGhostRecording.PlayerPositions.Any())
                    {
                        tempGhostRecording.PlayerPositions.RemoveAt(0);
                    }
                }

                _ghostRecording = tempGhostRecording;

                if (_ghostRecording != null)
                {

                    // The prefab path is the avatar name followed by "Ghost".
                    var ghostAvatar = (GameObject)Instantiate(Resources.Load(ghostSession.GhostRecording.AvatarName + "Ghost"));


                    ghostTransform = ghostAvatar.transform;

                    // The first call at time 0 sets up the first segment at once.
                    InvokeRepeating("UpdateNextPosition", 0f, _ghostRecording.DeltaTime);
                    return true;
                }
            }
        }


        // Reached when ghosting is off with no challenge string, or when there is no session.
        return false;
    }


    public void UpdateNextPosition()
    {
        if (ghostTransform == null)
        {
            CancelInvoke("UpdateNextPosition");
            return;
        }

        // The recording is used up: the ghost has finished its run. In challenge mode, setting the
        // player's life to 0 makes the player lose.
        if (_ghostRecording.PlayerPositions.Count <= 0)
        {
            skipUpdate = true;
            ghostFinished = true;
            ghostTransform.gameObject.DestroyEverywhere();
            if (!string.IsNullOrEmpty(ChallengeXmlString))
            {
                GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Health>().CurrentLife = 0f;
            }

            CancelInvoke("UpdateNextPosition");
            return;
        }

        // The segment starts from where the ghost is now, so a lerp cut short does not make it
        // jump.
        lastPosition = ghostTransform.position;
        nextPosition = _ghostRecording.PlayerPositions.First();
        currentLerp = 0f;
        _ghostRecording.PlayerPositions.RemoveAt(0);
    }


    public void Update()
    {
        if ((!Player.CurrentPlayer.Ghosting && string.IsNullOrEmpty(ChallengeXmlString)) || _ghostRecording == null || skipUpdate || ghostTransform == null) return;

        // With DeltaTime 0.1 and a 0.0167 s frame, progress grows by about 0.167 per frame and
        // reaches 1 after six frames.
        currentLerp += (Time.deltaTime * (1f / _ghostRecording.DeltaTime));

        // The clamp holds the ghost on nextPosition if the next timer tick comes late.
        if (currentLerp > 1f)
        {
            currentLerp = 1f;
        }

        ghostTransform.position = Vector3.Lerp(lastPosition, nextPosition, currentLerp);

    }

    /// <summary>
    /// The null check covers the case where GameEvents is already gone when this object is torn
    /// down.
    /// </summary>
    public void OnDestroy()
    {
        if (GameEvents.Instance != null)
        {
            GameEvents.Instance.LevelFinished -= Instance_LevelFinished;
            GameEvents.Instance.PlayerDied -= Instance_PlayerDied;
        }
    }
    #endregion
}

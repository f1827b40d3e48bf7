/*
 * Runs the actions when GameEvents raises LevelFinished. It subscribes in Start and unsubscribes
 * in OnDestroy.
 */
using UnityEngine;

public class LevelFinishedTrigger : TriggerBase {
    #region Settup

    public void Start()
    {
        GameEvents.Instance.LevelFinished += InstanceOnLevelFinished;
    }


    public void OnDestroy()
    {
        GameEvents.Instance.LevelFinished -= InstanceOnLevelFinished;
    }

    private void InstanceOnLevelFinished()
    {
        ExecuteActions();
    }

    #endregion
}

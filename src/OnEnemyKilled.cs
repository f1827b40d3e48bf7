/*
 * Runs the actions whenever GameEvents raises EnemyKilled. It subscribes in Start and unsubscribes
 * in OnDestroy.
 */
using UnityEngine;

public class OnEnemyKilled : TriggerBase {
    #region Setup

    void Start()
    {
        // Every kill fires, since the handler stays attached for this component's lifetime.
        GameEvents.Instance.EnemyKilled += Instance_EnemyKilled;
    }

    private void Instance_EnemyKilled()
    {
        ExecuteActions();
    }

    private void OnDestroy()
    {
        GameEvents.Instance.EnemyKilled -= Instance_EnemyKilled;
    }

    #endregion
}

/*
 * Runs the actions whenever the watched Health reports a value of zero or below. For a player it
 * first raises GameEvents' player-died event.
 */
using System;
using UnityEngine;

public class Dying : TriggerBase {
    public Health Healt;
    public bool IsPlayerTrigger;

    public event Action Events;
    #region Setup

    public void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so Healt must be assigned for both calls.
        Healt.HealthChanged += HealthChanged;
    }

    private void HealthChanged(float currentLife)
    {
        // Health notifies on every assignment, so each further change while at or below zero fires
        // again, e.g. 0 then -3 fires twice.
        if (currentLife <= 0)
        {
            if (IsPlayerTrigger)
            {
                GameEvents.Instance.InvokePlayerDied();
            }
            ExecuteActions();
        }
    }

    public void OnDestroy()
    {
        Healt.HealthChanged -= HealthChanged;
    }

    #endregion
}

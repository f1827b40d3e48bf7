/*
 * Holds a life value and raises HealthChanged on every assignment. The Invincible flag blocks all
 * assignments.
 */
using System;
using UnityEngine;

public class Health : MonoBehaviour {
    #region Setup

    public float MaxLife;
    private float currentLife;
    /// <summary>
    /// Blocks the setter completely, including the initial fill in Awake. If it is already true
    /// then, life stays at 0 and no event is raised.
    /// </summary>
    public bool Invincible;

    public float CurrentLife
    {
        get
        {
            return currentLife;
        }
        set
        {
            if (Invincible)
            {
                return;
            }
            // No clamping to MaxLife or zero is done, and the event fires even when the value is
            // unchanged.
            currentLife = value;
            NotifyChange ();
        }
    }

    public void Awake()
    {
        CurrentLife = MaxLife;
    }

    public event Action<float> HealthChanged;
    private void NotifyChange()
    {
        // Copying the delegate first keeps a concurrent unsubscribe from leaving a null between
        // the check and the call.
        var handler = HealthChanged;
        if (handler != null)
        {
            handler (currentLife);
        }
    }

    #endregion
}

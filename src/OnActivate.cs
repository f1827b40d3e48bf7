/*
 * Runs the actions on the first Update after the component becomes active, again after each
 * disable and re-enable.
 */
using UnityEngine;

public class OnActivate : TriggerBase {
    #region Setup

    private bool initialized;

    public void Update()
    {
        if (!initialized)
        {
            Activated();
        }
    }

    public void OnDisable()
    {
        // Resetting the flag here is what makes the next enable fire again.
        initialized = false;
    }

    private void Activated()
    {
        initialized = true;
        ExecuteActions();
    }

    #endregion
}

/*
 * Runs the actions each time Unity enables this component, subject to the base Conditions.
 */
using UnityEngine;

public class OnEnabled : TriggerBase {
    #region Setup

    public void OnEnable()
    {
        ExecuteActions();
    }

    #endregion
}

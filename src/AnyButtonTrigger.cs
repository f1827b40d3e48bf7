/*
 * Runs this trigger's actions whenever ControlScheme raises AnyInput.
 */
using UnityEngine;

public class AnyButtonTrigger : TriggerBase {
    /// <summary>
    /// Kept so OnDestroy unsubscribes from the same instance it subscribed to in Start.
    /// </summary>
    private ControlScheme scheme;

    public void Start()
    {
        scheme = ControlScheme.Instance;
        scheme.AnyInput += Instance_AnyInput;
    }

    private void Instance_AnyInput()
    {
        ExecuteActions();
    }

    public void OnDestroy()
    {
        if (scheme != null)
        {
            scheme.AnyInput -= Instance_AnyInput;
        }
    }
}

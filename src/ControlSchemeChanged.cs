/*
 * Runs the actions when ControlScheme switches to the configured ControlOption. It can also check
 * the current option once at Start. The handler is removed from the cached scheme in OnDestroy.
 */
using UnityEngine;

public class ControlSchemeChanged : TriggerBase {
    #region Setup

    public ControlOption ControlOption;
    /// <summary>
    /// Without this, a scene that starts already in the matching option would not fire until the
    /// option changes again.
    /// </summary>
    public bool CheckOnBeginning;
    /// <summary>
    /// Cached so OnDestroy unsubscribes from the same instance used in Start.
    /// </summary>
    private ControlScheme scheme;

    public void Start()
    {
        scheme = ControlScheme.Instance;
        scheme.ControlChanged += Instance_ControlChanged;
        if (CheckOnBeginning)
        {
            if (ControlOption == ControlScheme.Instance.ControlOption)
            {
                ExecuteActions();
            }
        }
    }

    private void Instance_ControlChanged (ControlOption controlOption)
    {
        if (ControlOption == controlOption)
        {
            ExecuteActions();
        }
    }

    public void OnDestroy()
    {
        if (scheme != null)
        {
            scheme.ControlChanged -= Instance_ControlChanged;
        }
    }

    #endregion
}

/*
 * Runs the actions while an enabled trigger sees the Axis component report any non-zero input.
 * With ExecuteOnlyOnce set, it disables itself after the first hit.
 */
using UnityEngine;

public class AxisTrigger : TriggerBase {
    public bool ExecuteOnlyOnce;
    #region Setup

    private Axis _axis;
    /// <summary>
    /// Starts as whatever the inspector sets. Nothing fires until it is true, either set there or
    /// through EnableTrigger.
    /// </summary>
    public bool IsTriggerEnabled;

    /// <summary>
    /// Looked up lazily with FindObjectOfType and cached. While none exists the search repeats on
    /// every access.
    /// </summary>
    private Axis Axis
    {
        get
        {
            if (_axis == null)
            {
                _axis = FindObjectOfType<Axis>();
            }
            return _axis;
        }
    }

    public void EnableTrigger(bool enable)
    {
        IsTriggerEnabled = enable;
    }

    public void Update()
    {
        if (!IsTriggerEnabled)
        {
            return;
        }

        if (Axis != null)
        {
            // Mathf.Approximately treats tiny float noise as zero, so a resting stick does not
            // fire. Either axis moving is enough.
            if (!Mathf.Approximately(Axis.XAxis, 0) || !Mathf.Approximately(Axis.YAxis, 0))
            {
                ExecuteActions();
                StopTrigger();
            }
        }
    }

    /// <summary>
    /// Without ExecuteOnlyOnce the trigger stays enabled, and the actions run on every frame the
    /// axis is off-centre.
    /// </summary>
    private void StopTrigger()
    {
        if (ExecuteOnlyOnce)
        {
            IsTriggerEnabled = false;
        }
    }

    #endregion
}

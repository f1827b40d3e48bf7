/*
 * Watches its own TriggerConditions every frame and runs the actions when they all become true.
 * When ExecuteStop is set, it applies the opposite operation to the actions when any condition
 * fails. lastCheck remembers the previous frame's result, so by default only transitions fire.
 * ContinuesCalls makes each frame fire instead.
 */
using System.Collections.Generic;
using System.Linq;

public class ConditionTrigger : TriggerBase {
    #region Setup

    /// <summary>
    /// Separate from the base Conditions, which ExecuteActions still checks on top of these. An
    /// empty list counts as all passed.
    /// </summary>
    public List<ConditionBase> TriggerConditions;
    public bool ExecuteStop;
    public bool ContinuesCalls;
    /// <summary>
    /// Starts false, so the first frame where all conditions hold runs the actions.
    /// </summary>
    bool lastCheck;

    public void Update()
    {
        if (TriggerConditions.Any (x => x.Check () == false))
        {

            if (ExecuteStop)
            {
                // The stop path only runs on the frame the conditions turn false, unless
                // ContinuesCalls is set.
                if (lastCheck || ContinuesCalls)
                {
                    foreach (var action in ActionsToExecute)
                    {
                        // The inverse of TriggerExecutionType is applied here directly, so the
                        // base Conditions are not consulted for this stop path.
                        switch (TriggerExecutionType)
                        {
                        case TriggerExecutionType.ExecuteActions:
                            action.StopAction();
                            break;
                        case TriggerExecutionType.StopActions:
                            action.ExecuteAction();
                            break;
                        }
                    }
                }
            }
            lastCheck = false;
        }
        else
        {
            // Fires only on a false-to-true change, e.g. false, true, true fires once on the
            // second frame.
            if (!lastCheck || ContinuesCalls)
            {
                ExecuteActions();
            }
            lastCheck = true;
        }
    }

    #endregion
}

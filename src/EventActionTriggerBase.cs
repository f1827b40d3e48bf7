/// <summary>
/// Forwards the outcome of an EventActionBase to this trigger's actions. Separate flags choose
/// which results count: success or failure of an execution, and success or failure of a stop.
/// Handlers are attached in Awake and detached in OnDestroy.
/// </summary>
public class EventActionTriggerBase : TriggerBase {
    #region Setup

    public EventActionBase EventActionBase;
    public bool ExecuteOnSuccess;
    public bool ExecuteOnFailure;
    public bool ExecuteOnStopSuccess;
    public bool ExecuteOnStopFailure;

    public void Awake()
    {
        EventActionBase.ActionExecuted += ActionExecutedCallback;
        EventActionBase.ActionStopped += ActionStoppedCallback;
    }

    public void OnDestroy()
    {
        EventActionBase.ActionExecuted -= ActionExecutedCallback;
        EventActionBase.ActionStopped -= ActionStoppedCallback;
    }

    /// <summary>
    /// Both checks run, but result is either true or false, so at most one of the pair fires per
    /// callback.
    /// </summary>
    private void ActionExecutedCallback(bool result)
    {
        if (ExecuteOnSuccess && result)
        {
            ExecuteActions();
        }
        if (ExecuteOnFailure && !result)
        {
            ExecuteActions();
        }
    }

    /// <summary>
    /// Same pattern as the execution callback, driven by the stop flags instead.
    /// </summary>
    private void ActionStoppedCallback(bool result)
    {
        if (ExecuteOnStopSuccess && result)
        {
            ExecuteActions();
        }
        if (ExecuteOnStopFailure && !result)
        {
            ExecuteActions();
        }
    }

    #endregion
}

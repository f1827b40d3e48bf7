/*
 * Forwards execute and stop calls to another action, raises ActionExecuted or ActionStopped with
 * that action's result and returns the same result as its own.
 */
using System;
using UnityEngine;

/// <summary>Plays another action when needed. Can be used to execute actions depending on situation </summary>
public class EventActionBase : ActionBase
{
    #region Fields

    /// <summary>
    /// Must be assigned, as both overrides call it without a null check.
    /// </summary>
    public ActionBase ActionBaseToExecute;

    #endregion
    #region Events

    public event Action<bool> ActionExecuted;
    public event Action<bool> ActionStopped;

    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        var result = ActionBaseToExecute.ExecuteAction();
        InvokeActionExecuted(result);
        return result;
    }

    protected void InvokeActionExecuted(bool success)
    {
        // With the local copy, a handler removed between the null check and the call cannot leave
        // a null delegate to invoke.
        var handler = this.ActionExecuted;
        if (handler != null) handler(success);
    }

    protected override bool Stop()
    {
        var result = ActionBaseToExecute.StopAction();
        InvokeActionStopped(result);
        return result;
    }

    protected void InvokeActionStopped(bool success)
    {
        var handler = this.ActionStopped;
        if (handler != null) handler(success);
    }
    #endregion
}

/*
 * Runs ActionBaseToInvoke and then each AdditionalActionsToInvoke entry later. It either waits a
 * number of frames in a coroutine, or uses Unity's Invoke to wait InSeconds, optionally repeating
 * every RepeatRate seconds. The parameterless ExecuteAction declared here hides the inherited one
 * of the same name. OnDisable cancels the Invoke-based schedule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvokeActionBase : ActionBase
{
    public ActionBase ActionBaseToInvoke;
    public List<ActionBase> AdditionalActionsToInvoke;
    public float InSeconds;
    public float RepeatRate;
    public bool Repeating;
    public bool UseCourutine;
    public int NumberOfFramesToWait;
    private bool executed;
    private float startExecuteCall;
    public bool OverrideInSeconds;

    protected override bool Execute()
    {
        executed = true;
        startExecuteCall = Time.timeSinceLevelLoad;
        if (UseCourutine)
        {
            // The coroutine path ignores InSeconds and Repeating. With NumberOfFramesToWait 0, the
            // coroutine runs to the end inside StartCoroutine, before Execute returns.
            StartCoroutine(ExecuteActionCourutine());
            return true;
        }
        if (Repeating)
        {
            InvokeRepeating("ExecuteAction", InSeconds, RepeatRate);
        }
        else
        {
            Invoke("ExecuteAction", InSeconds);
        }
        return true;
    }

    public void OnDisable()
    {
        startExecuteCall = 0;
        executed = false;
        // CancelInvoke affects only the Invoke and InvokeRepeating path, not a running coroutine.
        CancelInvoke("ExecuteAction");
    }

    public IEnumerator ExecuteActionCourutine()
    {
        for (int i = 0; i < NumberOfFramesToWait; i++)
        {
            yield return null;
        }
        // Inside this class, this call binds to the ExecuteAction declared here.
        ExecuteAction();
    }

    public void ExecuteAction()
    {
        // Each target goes through ActionBase.ExecuteAction, so its own conditions decide whether
        // it runs.
        ActionBaseToInvoke.ExecuteAction();
        foreach (var action in this.AdditionalActionsToInvoke)
        {
            action.ExecuteAction();
        }
    }
}

/*
 * Schedules ExecuteAction after a delay and runs every non-null entry of ActionsToInvoke through
 * its own ExecuteAction. The delay is InSeconds, or with Randomize a value between MinSeconds and
 * MaxSeconds. With Repeating on, the list runs again every RepeatRate seconds. OnDisable cancels
 * the schedule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvokeActionsBase : ActionBase
{
    public List<ActionBase> ActionsToInvoke;
    public float InSeconds;
    public float RepeatRate;
    public bool Repeating;
    public bool Randomize;
    public float MinSeconds;
    public float MaxSeconds;
    private bool executed;
    public bool OverrideInSeconds;
    private float startExecuteCall;


    protected override bool Execute()
    {
        executed = true;
        var duration = this.InSeconds;
        startExecuteCall = Time.timeSinceLevelLoad;
        if (this.Randomize)
        {
            // The float Random.Range includes both ends, so MinSeconds 1 and MaxSeconds 3 give any
            // delay from 1 to 3 seconds. Only the first delay is random; repeats use RepeatRate.
            duration = UnityEngine.Random.Range(this.MinSeconds, this.MaxSeconds);
        }
        if (this.Repeating)
        {
            InvokeRepeating("ExecuteAction", duration, RepeatRate);
        }
        else
        {
            Invoke("ExecuteAction", duration);
        }
        return true;
    }

    public void OnDisable()
    {
        startExecuteCall = 0;
        executed = false;
        CancelInvoke("ExecuteAction");
    }

    public void ExecuteAction()
    {
        // A null list, or null entries in it, are skipped without error.
        if (this.ActionsToInvoke == null)
        {
            return;
        }
        foreach (var action in this.ActionsToInvoke)
        {
            if (action == null)
            {
                continue;
            }
            action.ExecuteAction();
        }
    }
}

/*
 * Invokes a UnityEvent on each Execute, or only on the first when ExecuteOnlyOnce is set; later
 * calls still report success.
 */
using GameLibrary;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

public class CallUnityEvent : ActionBase
{
    public UnityEvent Action;

    public bool ExecuteOnlyOnce;

    private bool executed;

    protected override bool Execute()
    {
        if (ExecuteOnlyOnce && executed)
        {
            return true;
        }

        Action.Invoke();
        executed = true;
        return true;
    }
}

/*
 * Sets IsBlocked on every IsInputBlocked component whose ButtonName matches: true on Execute and
 * false on Stop.
 */
using GameLibrary;
using UnityEngine;
using System;
using System.Linq;

public class BlockInput : ActionBase
{
    public ButtonNames ButtonName;

    protected override bool Execute()
    {
        // The search runs at call time, so components created later are not affected, and
        // FindObjectsOfType skips inactive objects.
        foreach (var inputTrigger in UnityEngine.Object.FindObjectsOfType<IsInputBlocked>().Where(x => x.ButtonName == ButtonName))
        {
            inputTrigger.IsBlocked = true;
        }

        return true;
    }

    protected override bool Stop()
    {
        foreach (var inputTrigger in UnityEngine.Object.FindObjectsOfType<IsInputBlocked>().Where(x => x.ButtonName == ButtonName))
        {
            inputTrigger.IsBlocked = false;
        }

        return true;
    }
}

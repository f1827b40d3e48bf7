/*
 * Swaps an action's direction: executing this stops ActionToInvert and every AdditonalActions
 * entry, and stopping this executes them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvertAction : ActionBase
{
    public ActionBase ActionToInvert;
    public List<ActionBase> AdditonalActions;
    protected override bool Execute()
    {
        // StopAction and ExecuteAction check each target's own conditions first. Only
        // ActionToInvert's result is returned; the additional actions' results are ignored.
        bool result = ActionToInvert.StopAction();

        if (AdditonalActions != null)
        {
            foreach (var additionalAction in this.AdditonalActions)
            {
                additionalAction.StopAction();
            }
        }


        return result;
    }

    protected override bool Stop()
    {
        bool result = ActionToInvert.ExecuteAction();

        if (AdditonalActions != null)
        {
            foreach (var additionalAction in this.AdditonalActions)
            {
                additionalAction.ExecuteAction();
            }
        }

        return result;
    }
}

/*
 * Invokes FirstAction and SecondAction in turn on successive Execute calls.
 */
using GameLibrary;
using UnityEngine;
using UnityEngine.Events;

public class AlternateActions : ActionBase
{
    public UnityEvent FirstAction;
    public UnityEvent SecondAction;

    private bool executeFirstAction = true;

    /// <summary>
    /// Flips which event runs next without invoking either, so one call swaps the order.
    /// </summary>
    public void ChangeCurrentAction()
    {
        executeFirstAction = !executeFirstAction;
    }

    protected override bool Execute()
    {
        if (executeFirstAction)
        {
            FirstAction.Invoke();
        }
        else
        {
            SecondAction.Invoke();
        }

        executeFirstAction = !executeFirstAction;
        return true;
    }
}

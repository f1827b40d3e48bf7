/*
 * Alternates between executing and stopping another action on each call, starting with execute
 * when StartWithExecute is true.
 */
using UnityEngine;
using GameLibrary;

public class AlernateAction : ActionBase
{
    public ActionBase ActionToAlternate;

    public bool StartWithExecute;

    public void Reset()
    {
        StartWithExecute = true;
    }

    private bool currentStatus;
    public void Awake()
    {
        // Copied in Awake, so later edits to StartWithExecute do not affect the running sequence.
        currentStatus = StartWithExecute;
    }

    protected override bool Execute()
    {
        if (currentStatus)
        {
            ActionToAlternate.ExecuteAction();
        }
        else
        {
            ActionToAlternate.StopAction();
        }

        currentStatus = !currentStatus;
        return true;
    }
}

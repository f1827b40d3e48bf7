/*
 * Starts a GoogleAnalyticsV4 session when the action runs and ends it when the action is stopped.
 * Each step does nothing and returns false when there is no analytics instance.
 */
using UnityEngine;

public class TrackStartSession : ActionBase
{

    protected override bool Execute()
    {
        var trackController = GoogleAnalyticsV4.getInstance();

        if (trackController == null)
        {
            return false;
        }

        trackController.StartSession();

        return true;
    }

    protected override bool Stop()
    {
        var trackController = GoogleAnalyticsV4.getInstance();

        if (trackController == null)
        {
            return false;
        }

        trackController.StopSession();

        return true;
    }
}

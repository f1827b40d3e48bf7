/*
 * Logs a screen view named ScreenName through the GoogleAnalyticsV4 singleton; it returns false
 * when there is no instance.
 */
using UnityEngine;

public class TrackSendScreen : ActionBase
{

    public string ScreenName;

    protected override bool Execute()
    {
        var trackController = GoogleAnalyticsV4.getInstance();

        if (trackController == null)
        {
            return false;
        }

        trackController.LogScreen(ScreenName);

        return true;
    }

}

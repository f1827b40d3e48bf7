/*
 * Logs one event with the configured category, action, label and value through the
 * GoogleAnalyticsV4 singleton; it returns false without logging when there is no instance.
 */
using UnityEngine;

public class TrackSendEvent : ActionBase
{
    public string EventCategory;
    public string EventAction;
    public string EventLabel;
    public long EventValue;

    protected override bool Execute()
    {
        var trackController = GoogleAnalyticsV4.getInstance();

        if (trackController == null)
        {
            return false;
        }

        trackController.LogEvent(EventCategory, EventAction, EventLabel, EventValue);

        return true;
    }


}

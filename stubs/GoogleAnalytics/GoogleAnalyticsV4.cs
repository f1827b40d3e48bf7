// Stand-in for the analytics plugin's global GoogleAnalyticsV4 component: records events, screens and sessions in memory (nothing is sent).
using System.Collections.Generic;
using UnityEngine;

/// <summary>The scene's analytics tracker; <see cref="getInstance"/> is null when the scene has none.</summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    private static GoogleAnalyticsV4 instance;

    /// <summary>The events logged, in order.</summary>
    public readonly List<(string Category, string Action, string Label, long Value)> Events = new List<(string Category, string Action, string Label, long Value)>();
    /// <summary>The screens logged, in order.</summary>
    public readonly List<string> Screens = new List<string>();
    public int SessionsStarted;
    public int SessionsStopped;
    /// <summary>True between StartSession and StopSession.</summary>
    public bool SessionRunning;

    /// <summary>The tracker in the scene, or null.</summary>
    public static GoogleAnalyticsV4 getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        this.Events.Add((eventCategory, eventAction, eventLabel, value));
    }

    public void LogScreen(string title)
    {
        this.Screens.Add(title);
    }

    public void StartSession()
    {
        this.SessionsStarted++;
        this.SessionRunning = true;
    }

    public void StopSession()
    {
        this.SessionsStopped++;
        this.SessionRunning = false;
    }
}

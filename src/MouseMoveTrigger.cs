/*
 * Runs the actions on any frame the mouse moves. Once it has stayed still longer than
 * HideDelayInSeconds, it applies the inverted operation instead, on every such frame.
 */
using UnityEngine;

public class MouseMoveTrigger : TriggerBase {
    #region Setup

    private Vector3 lastPosition;
    public float HideDelayInSeconds;
    /// <summary>
    /// Real time is used, so a paused timeScale does not stop the delay. E.g. with a delay of 2, a
    /// move at 10 s starts inverting after 12 s.
    /// </summary>
    private float lastChangedTime;

    public void Update()
    {
        if (lastPosition != Input.mousePosition)
        {
            lastChangedTime = Time.realtimeSinceStartup;
            ExecuteActions();
        }
        else if (Time.realtimeSinceStartup - lastChangedTime > HideDelayInSeconds)
        {
            InvertedExecutionTypeExecute();
        }
        // Updated after the comparison, so the next frame compares against this frame's position.
        lastPosition = Input.mousePosition;
    }

    #endregion
}

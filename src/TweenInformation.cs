using System;

/// <summary>
/// One step of a DOTween sequence: which animation, after what delay, and what to do with it.
/// </summary>
[Serializable]
public class TweenInformation
{
    /// <summary>
    /// The id of the DOTweenAnimation component.
    /// </summary>
    public string AnimationId;

    /// <summary>
    /// Seconds to wait before the step runs; 0 or less runs it at once.
    /// </summary>
    public float Delay;

    public DOTweenActions Action;
}

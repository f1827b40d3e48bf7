/// <summary>
/// A command given to a DOTween animation.
/// </summary>
public enum DOTweenActions
{
    /// <summary>
    /// Rebuilds the tween from its settings and plays it from the start.
    /// </summary>
    RealRestart,
    Pause,
    Play,
    Restart,

    /// <summary>
    /// Kills the tween.
    /// </summary>
    Stop,
    TooglePause,
    PlayNext,
    PlayBackwards
}

using DG.Tweening;
using UnityEngine;

/// <summary>Makes controlling tween animation easy. Can be used for DoTween or game library animation.</summary>
public class DOTweenAction : ActionBase
{
    #region Fields

    /// <summary>
    /// The animation to control.
    /// </summary>
    public DOTweenAnimation Animation;
    /// <summary>
    /// The action to control the animation with.
    /// </summary>
    public DOTweenActions Action;

    #endregion

    #region Action Overrides

    /// <summary>
    /// Kill ends the tween for good, so a later Play or Restart on this same tween has nothing to
    /// act on.
    /// </summary>
    protected override bool Stop()
    {
        Animation.tween.Kill();
        return true;
    }

    protected override bool Execute()
    {
        switch (Action)
        {
            case DOTweenActions.RealRestart:
                Animation.RealRestart();
                return true;

            case DOTweenActions.Pause:
                Animation.tween.Pause();
                return true;

            case DOTweenActions.Play:
                Animation.tween.Play();
                return true;

            case DOTweenActions.Restart:
                Animation.tween.Restart();
                return true;

            case DOTweenActions.Stop:
                Animation.tween.Kill();
                return true;

            case DOTweenActions.TooglePause:
                Animation.tween.TogglePause();
                return true;

            case DOTweenActions.PlayNext:
                Animation.DOPlayNext();
                return true;

            case DOTweenActions.PlayBackwards:
                Animation.tween.PlayBackwards();
                return true;
        }
        // Unhandled enum values report failure.
        return false;
    }

    #endregion
}

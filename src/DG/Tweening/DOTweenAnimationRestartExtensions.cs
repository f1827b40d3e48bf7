namespace DG.Tweening
{
    /// <summary>
    /// Restarting a DOTweenAnimation from its current settings.
    /// </summary>
    public static class DOTweenAnimationRestartExtensions
    {
        /// <summary>
        /// Rewinds and kills the tween, then builds it again from the animation's settings (so
        /// changed end values apply) and plays it. An invalid animation stays killed.
        /// </summary>
        public static void RealRestart(this DOTweenAnimation animation)
        {
            if (animation.tween != null)
            {
                animation.tween.Rewind();
                animation.tween.Kill();
            }

            if (animation.isValid)
            {
                animation.CreateTween();
                animation.tween.Play();
            }
        }
    }
}

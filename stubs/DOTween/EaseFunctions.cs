// Stand-in for the tween library's DG.Tweening.Core.Easing namespace: the ease curves the stand-in tweens use.
namespace DG.Tweening.Core.Easing
{
    /// <summary>Maps a linear progress 0..1 onto an ease curve.</summary>
    public static class EaseFunctions
    {
        /// <summary>The eased progress for <paramref name="t"/> (0..1).</summary>
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                default:
                    return t;
            }
        }
    }
}

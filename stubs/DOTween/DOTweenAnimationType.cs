// Stand-in for the tween library's DG.Tweening.Core.DOTweenAnimationType: the kinds of animation a DOTweenAnimation can run.
namespace DG.Tweening.Core
{
    /// <summary>What a DOTweenAnimation animates on its target transform.</summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale
    }
}

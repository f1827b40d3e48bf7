/*
 * Extension that reports whether a component is an instance of type T.
 */
namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf<T>(this UnityEngine.Component component)
        {
            return component is T;
        }
    }
}

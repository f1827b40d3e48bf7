namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf<T>(this UnityEngine.Component t)
        {
            return (object)t is T;
        }
    }
}

// Stand-in for the tween library's small DG.Tweening types: Ease, LoopType and TweenCallback.
namespace DG.Tweening
{
    /// <summary>The ease curve of a tween.</summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    /// <summary>How a looping tween starts its next loop.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Every second loop runs from the end value back to the start value.</summary>
        Yoyo
    }

    /// <summary>A tween event handler.</summary>
    public delegate void TweenCallback();
}

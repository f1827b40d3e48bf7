using UnityEngine;

/// <summary>
/// Helpers for layer masks.
/// </summary>
public static class LayerMaskExtensions
{
    /// <summary>
    /// Whether the mask includes the layer (0 to 31).
    /// </summary>
    public static bool Contains(this LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}

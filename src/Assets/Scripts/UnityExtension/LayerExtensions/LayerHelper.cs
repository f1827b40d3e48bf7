/*
 * Returns a newly built fixed list of sorting layer names, indexed by the layer id that
 * LayerController uses.
 */
using UnityEngine;

namespace Assets.Scripts.UnityExtension.LayerExtensions
{
    public static class LayerHelper
    {
        public static string[] GetSortingLayerNames()
        {
            return new[] {"Default", "Background", "Background 2", "Middleground", "Foreground", "UI Layer"};
        }
    }
}

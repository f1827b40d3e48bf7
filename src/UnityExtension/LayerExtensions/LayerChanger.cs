/*
 * Moves a LayerController to a configured sorting layer and back, remembering the layer it left.
 */
using UnityEngine;

namespace UnityExtension.LayerExtensions
{
    public class LayerChanger : MonoBehaviour
    {
        public int LayerIdToGoTo;

        public LayerController LayerController;

        /// <summary>
        /// Holds 0 until BringToForegroundAndCacheOldLayer runs, so an earlier BringToOldLayer
        /// sends the controller to layer 0.
        /// </summary>
        private int oldSortingLayerId;

        public void BringToOldLayer()
        {
            this.LayerController.UpdateLayers(oldSortingLayerId);
        }

        public void BringToForegroundAndCacheOldLayer()
        {
            this.oldSortingLayerId = this.LayerController.SortingLayerID;

            this.LayerController.UpdateLayers(LayerIdToGoTo);
        }
    }
}

/*
 * Every frame, gives each LayerController on this object and its children its own run of sorting
 * orders, so their groups do not overlap.
 */
using UnityEngine;

namespace UnityExtension.LayerExtensions
{
    public class AutoLayerChilds : MonoBehaviour {
        public void Update()
        {
            int lastMaximumOrderInLayer = 1;
            foreach (var layerGroup in this.GetComponentsInChildren<LayerController>())
            {
                if (layerGroup.OrderInLayerBase != lastMaximumOrderInLayer)
                {
                    layerGroup.OrderInLayerBase = lastMaximumOrderInLayer;

                    //redraw
                    layerGroup.UpdateLayers();
                }

                // The next base is one past MaximumOrderInLayer: a base of 1 with 3 groups uses
                // orders 1 to 3, Maximum is 4, and the next controller starts at 5. A controller
                // is redrawn only when its base changes.
                lastMaximumOrderInLayer = layerGroup.MaximumOrderInLayer + 1;
            }
        }
	}
}

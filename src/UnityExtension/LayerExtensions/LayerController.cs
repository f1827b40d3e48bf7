/*
 * Gives groups of renderers one sorting layer and consecutive sorting orders: group i of
 * LayerGroups gets order OrderInLayerBase + i on layer SortingLayerID. UpdateLayers writes these
 * values into the renderers on each group's objects. The previous layer can be cached and
 * restored, and AutoLayerChilds and LayerChanger drive this class by setting OrderInLayerBase or
 * calling the UpdateLayers overload.
 */
using UnityEngine;
using GameLibrary.Extensions;
using Assets.Scripts.UnityExtension.LayerExtensions;

namespace UnityExtension.LayerExtensions
{
    public class LayerController : MonoBehaviour
    {
        /// <summary>
        /// Sets the sorting layer.
        /// </summary>
        [HideInInspector]
        public int SortingLayerID;

        public LayerGroup[] LayerGroups;

        /// <summary>
        /// The default int.MaxValue wraps under unchecked arithmetic as soon as anything is added
        /// to it: with 2 groups the second group gets int.MaxValue + 1, which is int.MinValue.
        /// AutoLayerChilds replaces the default with 1 or more.
        /// </summary>
        public int OrderInLayerBase = int.MaxValue;

        public int MaximumOrderInLayer
        {
            get
            {
                // One past the last order used, because the groups take orders base through base +
                // Length - 1.
                return this.OrderInLayerBase + this.LayerGroups.Length;
            }
        }

        public void OnValidate()
        {
            this.UpdateLayers();
        }

        /// <summary>
        /// -1 means no layer has been cached yet, and in that state BringToOldLayer does nothing.
        /// </summary>
        private int oldSortingLayerId = -1;

        public void BringToOldLayer()
        {
            if (this.oldSortingLayerId != -1)
                UpdateLayers(oldSortingLayerId);
        }

        public void BringToForegroundAndCacheOldLayer(int sortingLayerId)
        {
            this.oldSortingLayerId = this.SortingLayerID;

            UpdateLayers(sortingLayerId);
        }

        public void UpdateLayers(int sortingLayerId)
        {
            this.SortingLayerID = sortingLayerId;

            UpdateLayers();
        }

        public void UpdateLayers()
        {
            for (int i = 0; i < LayerGroups.Length; i++)
            {
                var group = this.LayerGroups[i];

                // SortingLayerID is used both as the renderer's layer id and as an index into the
                // name list, so it must be 0 to 5 or this line throws IndexOutOfRangeException. A
                // higher i gets a higher order, so later groups draw over earlier ones on the same
                // layer.
                group.UpdateLayerInformation(SortingLayerID, this.OrderInLayerBase + i, LayerHelper.GetSortingLayerNames()[SortingLayerID]);
            }
        }

        public void Start()
        {
            // Because the starting layer is cached here, a BringToOldLayer call before any switch
            // only reapplies the current layer.
            this.oldSortingLayerId = this.SortingLayerID;

            this.UpdateLayers();
        }
    }


    [System.Serializable]
    public class LayerGroup
    {
        public string Name;

        /// <summary>
        /// if anything else than a renderer is needed implemented seperatly!
        /// </summary>
        public GameObject[] GameObjects;


        public void UpdateLayerInformation(int sortinglayerId, int orderInLayer, string layerName)
        {
            if (this.GameObjects == null)
                return;

            // Only components on each listed object itself are changed; its children are not
            // searched.
            foreach (var gameObject in this.GameObjects)
            {
                if (gameObject == null)
                    continue;

                // SpriteRenderer and MeshRenderer derive from Renderer, so the same component can
                // receive the same three values more than once below, which gives the same result.
                var renderer = gameObject.GetComponent<Renderer>();

                if (renderer != null)
                {
                    renderer.sortingLayerID = sortinglayerId;
                    // The id and the name both select the sorting layer; the name from LayerHelper
                    // is written last.
                    renderer.sortingLayerName = layerName;
                    renderer.sortingOrder = orderInLayer;
                }

                var particleSystem = gameObject.GetComponent<ParticleSystem>();

                if (particleSystem != null && particleSystem.GetComponent<Renderer>() != null)
                {
                    particleSystem.GetComponent<Renderer>().sortingLayerID = sortinglayerId;
                    particleSystem.GetComponent<Renderer>().sortingLayerName = layerName;
                    particleSystem.GetComponent<Renderer>().sortingOrder = orderInLayer;
                }

                var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

                if (spriteRenderer != null)
                {
                    spriteRenderer.sortingLayerID = sortinglayerId;
                    spriteRenderer.sortingLayerName = layerName;
                    spriteRenderer.sortingOrder = orderInLayer;
                }

                var meshRenderer = gameObject.GetComponent<MeshRenderer>();

                if (meshRenderer != null)
                {
                    meshRenderer.sortingLayerID = sortinglayerId;
                    meshRenderer.sortingLayerName = layerName;
                    meshRenderer.sortingOrder = orderInLayer;
                }
            }
        }
    }
}

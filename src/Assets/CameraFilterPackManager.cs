using System.Linq;
using UnityEngine;

namespace Assets
{
    /// <summary>
    /// Switches the main camera's CameraFilterPack_* filter components on and off by name. Created
    /// at the first read of Instance.
    /// </summary>
    public class CameraFilterPackManager : MonoBehaviour
    {
        private const string FilterPrefix = "CameraFilterPack_";

        private static CameraFilterPackManager instance;

        public static CameraFilterPackManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("CameraFilterPackManager").AddComponent<CameraFilterPackManager>();
                }

                return instance;
            }
        }

        public void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        /// <summary>
        /// Enables or disables the main camera's filter whose type is named filterName, with or
        /// without the "CameraFilterPack_" prefix (e.g. "Color_Switching").
        /// </summary>
        public void SetEnabledFilter(string filterName, bool enabled)
        {
            var camera = Camera.main;
            if (camera == null)
            {
                return;
            }

            foreach (var filter in camera.GetComponents<MonoBehaviour>().Where(x => x.GetType().Name == filterName || x.GetType().Name == FilterPrefix + filterName))
            {
                filter.enabled = enabled;
            }
        }
    }
}

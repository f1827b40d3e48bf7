/*
 * Decides between networked and local behavior by whether any network connection is open, and
 * instantiates prefabs to match.
 */
using UnityEngine;

namespace UnityExtension.NetworkExtension
{
    public static class NetworkHelper
    {
        /// <summary>
        /// A server with no clients yet has zero connections, so it counts as not networked and
        /// IsServerOrSinglePlayer is true.
        /// </summary>
        public static bool NetworkGame { get { return Network.connections != null && Network.connections.Length > 0; } }

        public static bool IsServerOrSinglePlayer { get { return !NetworkGame || Network.isServer; } }

        public static GameObject Instantiate(GameObject prefab)
        {
            return Instantiate(prefab, Vector3.zero, Quaternion.identity);
        }

        public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, int group = 0)
        {
            // Offline, the group argument is not used.
            if (NetworkGame)
                return (GameObject)Network.Instantiate(prefab, position, rotation, group);
            else
                return (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
    }
}

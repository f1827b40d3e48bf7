using UnityEngine;

namespace UnityExtension.ObjectPooling
{
    /// <summary>
    /// Inspector-editable prefab path and start count for one pool.
    /// </summary>
    [System.Serializable]
    public class PooledObjectConfiguration
    {
		///<summary>
        /// The Name of the prefab, without the Resources directory (Resource path)!
        ///</summary>
        public string Name;
        public int NumberOfPrefabsToLoadOnStart;
    }
}

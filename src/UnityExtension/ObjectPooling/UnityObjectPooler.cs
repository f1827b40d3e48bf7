using System.Collections.Generic;
using UnityEngine;

namespace UnityExtension.ObjectPooling
{
    /// <summary>
    /// Hands out pooled instances of Resources prefabs by name, one growing pool per prefab.
    /// </summary>
    public class UnityObjectPooler
    {
        private static readonly UnityObjectPooler instance = new UnityObjectPooler();

        private readonly Dictionary<string, PooledObjectGroup> groups = new Dictionary<string, PooledObjectGroup>();

        public static UnityObjectPooler Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// An active instance of the prefab at the Resources path prefabName: an inactive pooled one
        /// if there is one, otherwise a new one added to the pool.
        /// </summary>
        public GameObject Get(string prefabName)
        {
            PooledObjectGroup group;
            if (!this.groups.TryGetValue(prefabName, out group))
            {
                group = new PooledObjectGroup(prefabName);
                this.groups.Add(prefabName, group);
            }

            return group.GetPooledObject();
        }
    }
}

/*
 * Keeps reusable instances of one prefab, loaded from Resources by name, waiting inactive in a
 * list. GetPooledObject activates and returns the first inactive instance, or creates a new one
 * when none is free and growth is allowed. Objects return to the pool simply by being deactivated.
 */
using System.Linq;
using UnityEngine;
using GameLibrary.AttachableObjects;
using GameLibrary.Binding;

namespace UnityExtension.ObjectPooling
{
    public class PooledObjectGroup
    {
        ThreadSafeObservableList<GameObject> pooledObjects = new ThreadSafeObservableList<GameObject>();

        public PooledObjectGroup(string prefabName, int numberOfObjectsToInstantiate = 0, bool growPooledObjects = true)
        {
            // Name must be set before InstaciateObjects, which loads the prefab through it.
            this.Name = prefabName;
            this.GrowPooledObjects = growPooledObjects;

            this.InstaciateObjects(numberOfObjectsToInstantiate);
        }

        object lockObject = new object();

        public void InstaciateObjects(int numberOfObjectsToInstantiate)
        {
            // Tops the pool up to a total instead of adding that many: with 3 objects and a target
            // of 5, two are created; a target at or below the current count creates none.
            for (int i = this.pooledObjects.Count; i < numberOfObjectsToInstantiate; i++)
            {
                var gameObject = (GameObject)Object.Instantiate(Resources.Load(Name));
                gameObject.SetActive(false);
                this.pooledObjects.Add(gameObject);
            }
        }

        public void InstanciateAdditionalObjects(int numberOfObjectsToInstantiate)
        {
            for (int i = 0; i < numberOfObjectsToInstantiate; i++)
            {
                var gameObject = (GameObject)Object.Instantiate(Resources.Load(Name));
                      
                gameObject.SetActive(false);

                this.pooledObjects.Add(gameObject);
            }
        }

        public bool GrowPooledObjects { get; set; }

        public string Name { get; private set; }

        public GameObject GetPooledObject()
        {
            lock (lockObject)
            {
                // activeInHierarchy is also false when a parent is inactive, so such an object
                // counts as free. Destroyed objects compare equal to null and are skipped.
                var pooledGameObject = this.pooledObjects.FirstOrDefault(x => x != null && x.activeInHierarchy == false);

                if (pooledGameObject == null && GrowPooledObjects)
                {
                    return this.InstantiatePrefab();
                }
                else if (pooledGameObject != null)
                {
                    pooledGameObject.SetActive(true);

                    return pooledGameObject;
                }

                // Reached only when nothing is free and growth is off.
                return null;
            }
        }

        private GameObject InstantiatePrefab()
        {
            var gameObject = (GameObject)Object.Instantiate(Resources.Load(Name));
            gameObject.SetActive(true);

            this.pooledObjects.Add(gameObject);

            return gameObject;
        }
    }
}

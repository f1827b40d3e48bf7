/*
 * Keeps a pool of inactive prefab instances and activates one on each Execute. Awake loads the
 * prefab from Resources and adds AmountOfPrefabs disabled copies to PooledObjects. Execute takes
 * the first instance that is not active in the hierarchy, optionally copies this object's position
 * and rotation and overrides its scale, then activates it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SetPooledObjectToActive : ActionBase
{
    public List<GameObject> PooledObjects;
    public bool SetPosition;
    public bool SetRotation;
    public string PrefabPath;
    public bool OverwriteScale;
    public Vector3 Scale;
    public int AmountOfPrefabs;

    public void Awake()
    {
        // Appends to the existing list, so any instances assigned in the inspector stay in the
        // pool alongside the new ones.
        for (int i = 0; i < this.AmountOfPrefabs; i++)
        {
            var go = (GameObject)Object.Instantiate(Resources.Load(this.PrefabPath));
            go.SetActive(false);
            this.PooledObjects.Add(go);
        }
    }

    protected override bool Execute()
    {
        // Returns false when every instance is active; the pool never grows after Awake.
        var pooledObject = this.PooledObjects.FirstOrDefault(x => !x.activeInHierarchy);
        if (pooledObject == null)
        {
            return false;
        }

        if (this.SetPosition)
        {
            pooledObject.transform.position = this.transform.position;
        }

        if (this.SetRotation)
        {
            pooledObject.transform.rotation = this.transform.rotation;
        }

        if (this.OverwriteScale)
        {
            pooledObject.transform.localScale = this.Scale;
        }

        pooledObject.SetActive(true);
        return true;
    }
}

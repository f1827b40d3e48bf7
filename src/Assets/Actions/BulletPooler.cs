using GameLibrary;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Actions
{
    public class BulletPooler : ActionBase
    {
        /// <summary>
        /// -1 means the prefab's own bullet lifetime or force is kept.
        /// </summary>
        public float BulletLifetime = -1;
        public float ForceMultiplier = -1;
        public PlayAudioClip Sound;

        public List<GameObject> PooledObjects;
        public bool SetPosition;
        public bool SetRotation;
        public string PrefabPath;
        public bool OverwriteScale;
        public Vector3 Scale;
        public int AmountOfPrefabs;

        /// <summary>
        /// A pool that was prebuilt or already filled is not built again; this method is also
        /// called on pools nested in bullets.
        /// </summary>
        public void Start()
        {
            if (PooledObjects.Any())
                return;

            for (int i = 0; i < AmountOfPrefabs; i++)
            {
                GameObject obj = (GameObject)Instantiate(Resources.Load(PrefabPath));

                foreach (var bulletPooler in obj.GetComponentsInChildren<BulletPooler>())
                {
                    bulletPooler.Start();
                }

                obj.SetActive(false);

                if (!Mathf.Approximately(BulletLifetime, -1))
                {
                    obj.transform.Find("OnActivate").GetComponent<InvokeActionsBase>().InSeconds = BulletLifetime;
                }

                if (!Mathf.Approximately(ForceMultiplier, -1))
                {
                    obj.GetComponentInChildren<AddForce>(true).Force *= ForceMultiplier;
                }

                PooledObjects.Add(obj);
            }
        }

        protected override bool Execute()
        {
            // Reuses an inactive bullet; when all are active the pool grows by one, without limit.
            GameObject obj = PooledObjects.FirstOrDefault(x => !x.activeInHierarchy);

            if (obj == null)
            {
                GameObject newObj = (GameObject)Instantiate(Resources.Load(PrefabPath));

                newObj.SetActive(false);

                if (!Mathf.Approximately(BulletLifetime, -1))
                {
                    newObj.transform.Find("OnActivate").GetComponent<InvokeActionsBase>().InSeconds = BulletLifetime;
                }

                if (!Mathf.Approximately(ForceMultiplier, -1))
                {
                    newObj.GetComponentInChildren<AddForce>(true).Force *= ForceMultiplier;
                }

                PooledObjects.Add(newObj);
                obj = newObj;
            }

            if (SetPosition)
                obj.transform.position = transform.position;

            if (SetRotation)
                obj.transform.rotation = transform.rotation;

            if (OverwriteScale)
                obj.transform.localScale = Scale;

            // Placed before activation so the bullet's activation logic sees its new position.
            obj.SetActive(true);

            if (Sound != null)
                Sound.ExecuteAction();

            return true;
        }
    }
}

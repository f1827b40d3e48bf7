/*
 * Object pool for prefabs loaded from Resources at PrefabPath. Start fills the pool once. Execute
 * activates the first inactive instance, growing the pool when all are active, then places and
 * scales it and plays the optional sound. A value of -1 for BulletLifetime or ForceMultiplier
 * keeps the prefab's own setting; other values override the lifetime on the child named OnActivate
 * or scale the child AddForce force.
 */
using GameLibrary;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Actions
{
    public class BulletPooler : ActionBase
    {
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

        public void Start()
        {
            // A pool that already holds objects is left alone, which also makes repeated Start
            // calls harmless.
            if (PooledObjects.Any())
                return;

            for (int i = 0; i < AmountOfPrefabs; i++)
            {
                GameObject bullet = (GameObject)Instantiate(Resources.Load(PrefabPath));

                // Poolers inside the bullet are started now, so their pools fill before the bullet
                // is deactivated.
                foreach (var bulletPooler in bullet.GetComponentsInChildren<BulletPooler>())
                {
                    bulletPooler.Start();
                }

                bullet.SetActive(false);

                if (!Mathf.Approximately(BulletLifetime, -1))
                {
                    bullet.transform.Find("OnActivate").GetComponent<InvokeActionsBase>().InSeconds = BulletLifetime;
                }

                if (!Mathf.Approximately(ForceMultiplier, -1))
                {
                    // For example, a prefab force of (0, 10) with ForceMultiplier 1.5 becomes (0,
                    // 15).
                    bullet.GetComponentInChildren<AddForce>(true).Force *= ForceMultiplier;
                }

                PooledObjects.Add(bullet);
            }
        }

        protected override bool Execute()
        {
            GameObject bullet = PooledObjects.FirstOrDefault(x => !x.activeInHierarchy);

            if (bullet == null)
            {
                // The pool grows by one here; objects stay in the list and are reused once they
                // are inactive again.
                GameObject newBullet = (GameObject)Instantiate(Resources.Load(PrefabPath));

                newBullet.SetActive(false);

                if (!Mathf.Approximately(BulletLifetime, -1))
                {
                    newBullet.transform.Find("OnActivate").GetComponent<InvokeActionsBase>().InSeconds = BulletLifetime;
                }

                if (!Mathf.Approximately(ForceMultiplier, -1))
                {
                    newBullet.GetComponentInChildren<AddForce>(true).Force *= ForceMultiplier;
                }

                PooledObjects.Add(newBullet);
                bullet = newBullet;
            }

            if (SetPosition)
                bullet.transform.position = transform.position;

            if (SetRotation)
                bullet.transform.rotation = transform.rotation;

            if (OverwriteScale)
                bullet.transform.localScale = Scale;

            bullet.SetActive(true);

            if (Sound != null)
                Sound.ExecuteAction();

            return true;
        }
    }
}

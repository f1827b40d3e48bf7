/*
 * Instantiates a shooter prefab from Resources as a child of this object and overrides settings on
 * its InvokeActionBase and BulletPooler components. Each override applies only when its field
 * differs from the -1 sentinel, or, for the projectile path, when the path is non-empty; otherwise
 * the prefab keeps its own value. SpawnBullet fires through the pooler captured by the most recent
 * Execute, so Execute has to run first.
 */
using UnityEngine;

namespace Assets.Actions
{
    public class ShooterSpawner : ActionBase
    {
        /// <summary>
        /// -1 marks "not set" for the delay and rate overrides, so a real value of -1 can never be
        /// passed on.
        /// </summary>
        private const float startShootDelayDefault = -1;
        private const float fireRateDefault = -1;
        public string ShooterPath = "Prefabs/Shooter/Shooter";
        public float StartShootDelay = startShootDelayDefault;
        public float FireRate = fireRateDefault;

        public string ProjectilePath = string.Empty;
        public float BulletLifetime = -1;
        private BulletPooler bulletPooler;
        public int AmountOfPrefabs = -1;
        public float ForceMultiplier = -1;
        protected override bool Execute()
        {
            // Resources.Load takes a path relative to a Resources folder, and the cast requires
            // the loaded asset to be a GameObject.
            var shooter = (GameObject)Object.Instantiate(Resources.Load(this.ShooterPath));
            shooter.transform.rotation = this.gameObject.transform.rotation;
            shooter.SetParent(this.gameObject);
            // Reset after parenting so the shooter sits at this object's origin.
            shooter.transform.localPosition = Vector3.zero;
            var invoker = shooter.GetComponent<InvokeActionBase>();
            if (invoker != null && this.FireRate != fireRateDefault)
            {
                invoker.RepeatRate = this.FireRate;
            }
            if (invoker != null && this.StartShootDelay != startShootDelayDefault)
            {
                invoker.InSeconds = this.StartShootDelay;
            }

            // Kept in a field so SpawnBullet can reach it later; each Execute replaces it with the
            // newest shooter's pooler.
            this.bulletPooler = shooter.GetComponent<BulletPooler>();

            // The float fields are compared with Approximately, while AmountOfPrefabs is an int
            // and uses != directly.
            if (!Mathf.Approximately(-1, this.BulletLifetime))
            {
                this.bulletPooler.BulletLifetime = this.BulletLifetime;
            }

            if(!Mathf.Approximately(-1, this.ForceMultiplier))
            {
                this.bulletPooler.ForceMultiplier = this.ForceMultiplier;
            }

            if (this.AmountOfPrefabs != -1)
            {
                this.bulletPooler.AmountOfPrefabs = this.AmountOfPrefabs;
            }

            if (!string.IsNullOrEmpty(this.ProjectilePath))
            {
                this.bulletPooler.PrefabPath = this.ProjectilePath;
            }

            return true;
        }

        public void SpawnBullet()
        {
            this.bulletPooler.ExecuteAction();
        }
    }
}

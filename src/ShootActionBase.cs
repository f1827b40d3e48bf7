/*
 * Fires one pooled projectile. Shoot takes an instance named PrefabName from UnityObjectPooler,
 * places it at this object's position and, one frame later, boosts it in Direction through the
 * Boost found in its children.
 */
using System.Collections;
using UnityEngine;
using UnityExtension.ObjectPooling;

public class ShootActionBase : ActionBase
{
    public Vector3 Direction;
    public string PrefabName;
    protected override bool Execute()
    {
        this.StartCoroutine(this.Shoot());
        return true;
    }

    private IEnumerator Shoot()
    {
        var projectile = UnityObjectPooler.Instance.Get(this.PrefabName);
        projectile.transform.position = this.transform.position;
        // The coroutine resumes here on the next frame, so the boost is applied one frame after
        // the projectile is placed.
        yield return null;
        projectile.GetComponentInChildren<Boost>().BoostToDirection(this.Direction);
    }
}

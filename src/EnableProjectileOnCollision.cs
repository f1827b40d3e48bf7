/*
 * Shows a spare effect that follows any object on the chosen layers when it enters this object's
 * trigger or collider. Projectiles held by BulletPooler components under Root are ignored. Each
 * hit activates the first inactive effect, points its FollowTarget at the hitting object and
 * schedules DisableEffect, which hides effects in the order they were shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnableProjectileOnCollision : MonoBehaviour
{
    public List<GameObject> Effects;
    private List<GameObject> excludedProjectiles = new List<GameObject>();
    public LayerMask LayerMask;
    private List<GameObject> enabledEffects = new List<GameObject>();
    public float TimeUntilDisable;
    public GameObject Root;

    public void OnTriggerEnter2D(Collider2D collider2D)
    {
        Execute(collider2D.gameObject);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        Execute(collision.gameObject);
    }

    private bool IsExcluded(GameObject bullet)
    {
        // The exclusion list is filled lazily from the pools' objects and is retried only while it
        // stays empty, so objects pooled later are missed.
        if (!excludedProjectiles.Any())
        {
            var bulletPoolers = Root.GetComponentsInChildren<Assets.Actions.BulletPooler>();

            if (bulletPoolers != null)
            {
                excludedProjectiles = bulletPoolers.SelectMany(x => x.PooledObjects).ToList();
            }
        }

        return excludedProjectiles.Contains(bullet);
    }

    private void Execute(GameObject bullet)
    {
        if (LayerMask.Contains(bullet.layer))
        {
            if (IsExcluded(bullet))
            {
                return;
            }

            // A hit while every effect is still shown gets no effect.
            var effect = Effects.FirstOrDefault(x => !x.activeInHierarchy);
            if (effect == null)
            {
                return;
            }

            effect.SetActive(true);
            // Each effect needs a FollowTarget on itself or a child, or the next line throws.
            var followTarget = effect.GetComponentInChildren<FollowTarget>();
            followTarget.Target = bullet.transform;
            followTarget.transform.position = bullet.transform.position;
            enabledEffects.Add(effect);

            // One DisableEffect is queued per hit, so while the delay stays fixed the oldest
            // effect, at index 0, is hidden first.
            Invoke("DisableEffect", TimeUntilDisable);
        }
    }

    public void DisableEffect()
    {
        enabledEffects[0].SetActive(false);
        enabledEffects.RemoveAt(0);
    }
}

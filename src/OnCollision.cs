/*
 * Runs the actions when a 2D trigger or collision enters with an object whose layer is in
 * LayerMask. Unless excluded, any particle collision reported by the ParticlePlayground collision
 * manager also fires them, with no layer check.
 */
using ParticlePlayground;
using UnityEngine;

public class OnCollision : TriggerBase {
    #region Setup

    public LayerMask LayerMask;
    public bool ExcludeParticleCollision;

    public void Start()
    {
        // The subscription happens only if the manager exists when Start runs. A manager created
        // later is never hooked.
        if (PlaygroundParticleCollisionManager.Instance != null && !ExcludeParticleCollision)
        {
            PlaygroundParticleCollisionManager.Instance.OnCollision += InstanceOnOnCollision;
        }
    }

    public void OnDestroy()
    {
        if (PlaygroundParticleCollisionManager.Instance != null)
        {
            PlaygroundParticleCollisionManager.Instance.OnCollision -= InstanceOnOnCollision;
        }
    }

    private void InstanceOnOnCollision(PlaygroundEventParticle playgroundParticlesC)
    {
        ExecuteActions();
    }

    /// <summary>
    /// Both trigger and solid collision contacts use the same layer filter.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collider2D)
    {
        ExecuteActionsIfNeeded (collider2D.gameObject.layer);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        ExecuteActionsIfNeeded (collision.gameObject.layer);
    }

    private void ExecuteActionsIfNeeded(int layer)
    {
        if (LayerMask.Contains(layer))
        {
            ExecuteActions();
        }
    }

    #endregion
}

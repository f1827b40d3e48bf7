/*
 * Turns on the colliders of every particle system within MaxDistance of
 * TransformForCollisionExcusion, and turns off those of systems farther away. Distance is measured
 * from each system's transform.
 */
using GameLibrary.WillGlowTheWisp;
using UnityEngine;

public class PauseParticleCollisionWhenToFarAway : ActionBase
{
    public Transform TransformForCollisionExcusion;
    public float MaxDistance;
    protected override bool Execute()
    {
        foreach (var particle in FindObjectsOfType<ParticlePlayground.PlaygroundParticlesC>())
        {
            foreach (var collider in particle.colliders)
            {
                collider.enabled = Vector3.Distance(particle.transform.position, this.TransformForCollisionExcusion.position) <= this.MaxDistance;
            }
        }
        return true;
    }
}

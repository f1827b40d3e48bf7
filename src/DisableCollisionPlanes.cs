using System.Collections.Generic;
using System.Linq;
using ParticlePlayground;
using UnityEngine;

/// <summary>Disables the collision planes off particle effects.</summary>
public class DisableCollisionPlanes : ActionBase 
{
    #region Fields

    /// <summary>
    /// When true, collision planes are turned off; when false, they are turned back on.
    /// </summary>
    public bool Disable;
    /// <summary>
    /// The playground particles to disable. If nothing is given this will disable all of them
    /// </summary>
    public List<PlaygroundParticlesC> Particles;

    #endregion

    #region Action Overrides

    /// <summary>
    /// An empty or null list means every particle system in the scene.
    /// </summary>
    protected override bool Execute()
    {
        if (Particles != null && Particles.Any())
        {
            foreach (var particle in Particles)
            {
                for (var index = 0; index < particle.colliders.Count; index++)
                {
                    particle.colliders[index].enabled = !Disable;
                }
            }
        }
        else
        {
            var allParticles = GameObject.FindObjectsOfType<PlaygroundParticlesC>();
            foreach (var particle in allParticles)
            {
                for (var index = 0; index < particle.colliders.Count; index++)
                {
                    particle.colliders[index].enabled = !Disable;
                }
            }
        }
        return true;
    }

    #endregion
}

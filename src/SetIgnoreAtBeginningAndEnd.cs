/*
 * Clamps the collision-ignore windows of every PlaygroundParticlesC in the scene.
 * IgnoreCollisionBefore is raised to at least the minimum and IgnoreCollisionsAfter is lowered to
 * at most the maximum; values already inside these bounds stay as they are.
 */
using ParticlePlayground;
using UnityEngine;
public class SetIgnoreAtBeginningAndEnd : ActionBase
{
    public float MinimumIngoreCollisionsBefore;
    public float MaximumIngoreCollisionsAfter;

    protected override bool Execute()
    {
        // Only active objects are found, so inactive systems keep their values.
        var particles = Object.FindObjectsOfType<PlaygroundParticlesC>();
        foreach (var particle in particles)
        {
            // Example: with a minimum of 0.5, a system at 0.2 becomes 0.5 and one at 0.8 keeps
            // 0.8.
            if (particle.IgnoreCollisionBefore < this.MinimumIngoreCollisionsBefore)
            {
                particle.IgnoreCollisionBefore = this.MinimumIngoreCollisionsBefore;
            }

            if (particle.IgnoreCollisionsAfter > this.MaximumIngoreCollisionsAfter)
            {
                particle.IgnoreCollisionsAfter = this.MaximumIngoreCollisionsAfter;
            }
        }

        return true;
    }
}

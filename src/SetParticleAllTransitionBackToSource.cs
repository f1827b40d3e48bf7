/*
 * Sets transitionBackToSource on every active PlaygroundParticlesC whose GameObject layer is
 * included in LayerMask, and leaves systems on other layers unchanged.
 */
using ParticlePlayground;
using UnityEngine;
public class SetParticleAllTransitionBackToSource : ActionBase
{
    public bool TransitionBackToSource;
    public LayerMask LayerMask;
    protected override bool Execute()
    {
        var particles = Object.FindObjectsOfType<PlaygroundParticlesC>();
        foreach (var particle in particles)
        {
            if (this.LayerMask.Contains(particle.gameObject.layer))
            {
                particle.transitionBackToSource = this.TransitionBackToSource;
            }
        }

        return true;
    }
}

/*
 * Sets transitionBackToSource on a single particle system to the configured value on Execute and
 * to its inverse on Stop.
 */
using ParticlePlayground;
using UnityEngine;

public class SetTransitionbackToSource : ActionBase
{
    public PlaygroundParticlesC Particles;

    public bool TransitionBackToSource;
    protected override bool Execute()
    {
        this.Particles.transitionBackToSource = this.TransitionBackToSource;
        return true;
    }

    protected override bool Stop()
    {
        this.Particles.transitionBackToSource = !this.TransitionBackToSource;
        return true;
    }
}

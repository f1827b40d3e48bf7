/*
 * Turns looping on or off for a list of Playground particle systems. Execute writes DoLoop to each
 * system and Stop writes the inverse, so the two calls act as a toggle.
 */
using System.Collections.Generic;
using ParticlePlayground;

public class SetParticleLoop : ActionBase
{
    public List<PlaygroundParticlesC> Particles;
    public bool DoLoop;

    protected override bool Execute()
    {
        foreach (var particle in this.Particles)
        {
            particle.loop = this.DoLoop;
        }

        return true;
    }

    protected override bool Stop()
    {
        foreach (var particle in this.Particles)
        {
            particle.loop = !this.DoLoop;
        }

        return true;
    }
}

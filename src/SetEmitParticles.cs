/*
 * Toggles emission on a list of Playground particle systems. Execute sets each system's emit flag
 * to Emit and Stop sets the opposite, so Stop reverses Execute as long as Emit is unchanged in
 * between.
 */
using System.Collections.Generic;
using ParticlePlayground;

public class SetEmitParticles : ActionBase
{
    public List<PlaygroundParticlesC> Particles;
    public bool Emit;

    protected override bool Execute()
    {
        foreach (var particle in this.Particles)
        {
            particle.emit = this.Emit;
        }

        return true;
    }

    protected override bool Stop()
    {
        foreach (var particle in this.Particles)
        {
            particle.emit = !this.Emit;
        }

        return true;
    }
}

using ParticlePlayground;
using UnityEngine;

/// <summary>Changes the life time loss of particles. Could be used to slowly increase the difficult</summary>
public class ChangeLifeTimeLossOfParticles : ActionBase
{
    #region Action Overrides

    /// <summary>
    /// Sets lifetimeLoss to zero on every particle system in the scene.
    /// </summary>
    protected override bool Execute()
    {
        var playgrounds = GameObject.FindObjectsOfType<PlaygroundParticlesC>();
        foreach (var playgroundParticlesC in playgrounds)
        {
            playgroundParticlesC.lifetimeLoss = 0;
        }

        return true;
    }

    #endregion
}

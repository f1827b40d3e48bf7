/*
 * Gives every playground particle system in the scene that pauses calculation while invisible a
 * calculation trigger of size TriggerSize, centred on its own transform with no offset and with
 * the size gizmo off.
 */
using ParticlePlayground;
using UnityEngine;

/// <summary>Changes the out of view settings for particles.</summary>
public class ChangeOutOfViewSettings : ActionBase
{
    #region Fields

    /// <summary>
    /// The trigger size for the playgroundparticles.
    /// </summary>
    public Vector3 TriggerSize;

    #endregion

    #region Action Methods

    protected override bool Execute()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        var particles = GameObject.FindObjectsOfType<PlaygroundParticlesC>();
        foreach (var particle in particles)
        {
            // The tag check is ordinal and case-sensitive; a system with that tag, or with
            // pauseCustomSettings set, keeps its current trigger settings.
            if (string.Equals(particle.gameObject.tag, "IgnoreOutOfViewChange", System.StringComparison.Ordinal) ||
                 particle.pauseCustomSettings)
            {
                continue;
            }
            if (particle.pauseCalculationWhenInvisible)
            {
                particle.calculationTriggerTransform = particle.transform;
                particle.calculationTriggerSize = TriggerSize;
                particle.calculationTriggerOffset = Vector3.zero;
                particle.calculationTriggerSizeGizmo = false;
            }
        }

        return true;
    }

    #endregion
}

/*
 * Applies the same visibility-based calculation settings to every Particle Playground system in
 * the scene. Each system uses its own transform as its calculation trigger.
 */
using ParticlePlayground;
using UnityEngine;

public class SetAllPlaygroundOutOfView : ActionBase {

    public bool StopCalculationWhenInvisible;

    public Vector3 CalculationTriggerSize;

    public Vector3 TriggerOffset;

    public bool ShowGizmo;

    protected override bool Execute() {
        // Only active systems found when this runs are changed. Systems created later keep their
        // own settings.
        var particleGameObjects = FindObjectsOfType<PlaygroundParticlesC>();

        foreach(PlaygroundParticlesC component in particleGameObjects)
        {
            component.pauseCalculationWhenInvisible = StopCalculationWhenInvisible;
            // Each system's trigger follows that system, so the shared size and offset are
            // relative to each system.
            component.calculationTriggerTransform = component.gameObject.transform;
            component.calculationTriggerSize = CalculationTriggerSize;
            component.calculationTriggerOffset = TriggerOffset;
            component.calculationTriggerSizeGizmo = ShowGizmo;
        }

        return true;
    }
}

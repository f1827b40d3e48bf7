/*
 * Finds the object tagged PlaygroundManager and assigns the same Transform to every manipulator in
 * its PlaygroundC component, so all of its global manipulators follow one target.
 */
using ParticlePlayground;
using UnityEngine;

public class SetGlobalManipulatorTransforms : ActionBase
{
    public Transform Transform;
    protected override bool Execute()
    {
        var playgroundManager = GameObject.FindGameObjectWithTag("PlaygroundManager").GetComponent<PlaygroundC>();
        if (playgroundManager != null)
        {
            foreach (var manipulator in playgroundManager.manipulators)
            {
                manipulator.SetTransform(this.Transform);
            }
        }

        return true;
    }
}

/*
 * Assigns TransformToSet to one global manipulator of the PlaygroundC manager found in the scene.
 * The manager is looked up once and cached. Execute logs an error and returns false when there is
 * no manager or when the index is past the end of the manipulator list.
 */
using ParticlePlayground;
using UnityEngine;

public class SetTransformOfManipulator : ActionBase
{
    public int IndexOfManipulator;
    public Transform TransformToSet;
    private PlaygroundC playgroundManager;
    protected override bool Execute()
    {
        if (this.playgroundManager == null)
        {
            this.playgroundManager = FindObjectOfType<PlaygroundC>();
        }

        if (this.playgroundManager == null)
        {
            Debug.LogError("Could not find playgroundmanager");
            return false;
        }

        if (this.playgroundManager.manipulators.Count <= this.IndexOfManipulator)
        {
            Debug.LogError("There is no manipulator at the Index");
            return false;
        }
        // The outer wrapper object of the manipulator is kept and only the Transform it wraps is
        // replaced.
        this.playgroundManager.manipulators[this.IndexOfManipulator].transform.transform = this.TransformToSet;
        return true;
    }
}

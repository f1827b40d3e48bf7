/*
 * Finds the object with the given tag and, if it has a LerpToPosition component, sets the
 * transform that component moves toward to TargetToSet.
 */
using UnityEngine;

public class SetLerpToPositionTarget : ActionBase
{
    public string LerpToPositionGameObjectTag;
    public Transform TargetToSet;
    protected override bool Execute()
    {
        // This local shadows the component's own gameObject property within the method.
        var gameObject = GameObject.FindGameObjectWithTag(this.LerpToPositionGameObjectTag);
        var lerpToPosition = gameObject.GetComponent<LerpToPosition>();
        if (lerpToPosition != null)
        {
            lerpToPosition.TransformToLerpTo = this.TargetToSet;
        }

        return true;
    }
}

/*
 * Moves one GameObject to the world position of another, leaving its rotation and scale untouched.
 */
using UnityEngine;

public class SetPosition : ActionBase
{
    public GameObject GameObjectToChangePosition;
    public GameObject GameObjectToGetPosition;
    protected override bool Execute()
    {
        this.GameObjectToChangePosition.transform.position = this.GameObjectToGetPosition.transform.position;
        return true;
    }
}

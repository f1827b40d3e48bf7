/*
 * Sets a MoveTowards action's speed to the speed read at Awake times one plus the number of
 * detected colliders: base 2 with three colliders gives 8.
 */
using UnityEngine;

public class MultiplyMovementSpeedByDetectedColliders : ActionBase
{
    public DetectedColliders DetectedColliders;
    public MoveTowards MoveTowards;
    private float movementSpeedOnAwake;

    public void Awake()
    {
        this.movementSpeedOnAwake = this.MoveTowards.MovementSpeed;
    }
    protected override bool Execute()
    {
        this.MoveTowards.MovementSpeed = this.movementSpeedOnAwake * (this.DetectedColliders.Colliders.Count + 1);
        return true;
    }
}

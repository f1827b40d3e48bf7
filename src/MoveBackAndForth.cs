/*
 * Each execution steps TransformToMove along the line between its Awake position and Target's
 * current position, reversing at either end.
 */
using UnityEngine;

public class MoveBackAndForth : ActionBase
{
    public Transform Target;
    public Transform TransformToMove;
    private Vector3 startPosition;
    private bool moveToTarget;
    public float DeltaChange;
    private float currentLerpAmount;

    public void Awake()
    {
        this.startPosition = this.TransformToMove.position;
        this.moveToTarget = true;
    }

    protected override bool Execute()
    {
        // Reversal is checked before stepping. With DeltaChange 0.4 the amounts run 0.4, 0.8, 1.2,
        // 0.6, 0.2, -0.2, 0.4. An overshoot is reset to 1 or 0 before the next step, and
        // Vector3.Lerp clamps the overshoot itself to the end point.
        if (this.moveToTarget && this.currentLerpAmount >= 1)
        {
            this.moveToTarget = false;
            this.currentLerpAmount = 1;
        }

        if (!this.moveToTarget && this.currentLerpAmount <= 0)
        {
            this.moveToTarget = true;
            this.currentLerpAmount = 0;
        }

        if (this.moveToTarget)
        {
            this.currentLerpAmount += this.DeltaChange;
        }
        else
        {
            this.currentLerpAmount -= this.DeltaChange;
        }

        this.TransformToMove.position = Vector3.Lerp(this.startPosition, this.Target.position, this.currentLerpAmount);
        return true;
    }
}

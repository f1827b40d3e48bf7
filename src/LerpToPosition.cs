/*
 * Moves TransformToLerp from its position at Execute toward TransformToLerpTo, advancing a ratio
 * by DeltaRatio in each Update until the ratio reaches 1.
 */
using UnityEngine;

public class LerpToPosition : ActionBase
{
    public Transform TransformToLerpTo;
    public Transform TransformToLerp;
    public float Time;
    public float DeltaTime;
    public float DelayTime;
    public float DeltaRatio;
    private Vector3 startPosition;
    private float currentRatio;

    private bool executing;
    protected override bool Execute()
    {
        // The start is captured once, but the target is read every frame, so a moving target is
        // followed.
        startPosition = TransformToLerp.position;
        currentRatio = 0;
        executing = true;
        return true;
    }

    public void Update()
    {
        if (this.executing)
        {
            // Steps per frame, not per second: DeltaRatio 0.05 takes 20 frames, the last at the target.
            currentRatio += DeltaRatio;
            TransformToLerp.position = Vector3.Lerp(startPosition, TransformToLerpTo.position, currentRatio);
            if (currentRatio >= 1)
            {
                // The ratio is not clamped, but Vector3.Lerp clamps t to [0, 1], so an overshoot
                // such as 1.02 lands exactly on the target.
                this.executing = false;
            }
        }

    }
}

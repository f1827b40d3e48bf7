/*
 * Swings a transform between two Euler rotations. An interpolation value steps up and down by a
 * fixed amount per execution and reverses at either end.
 */
using Assets.Scripts;
using UnityEngine;

public class RotateBackAndForth : ActionBase
{
    public float DeltaChange;
    public Transform TransformToRotate;

    public Vector3 TargetRotation;
    public Vector3 StartRotation;

    private float currentLerp;
    private bool rotateToTarget;

    public void Awake()
    {
        currentLerp = 0.0f;
        rotateToTarget = true;
    }

    protected override bool Execute()
    {
        // The direction flips only after the value has passed an end, and the value is then
        // clamped. With step 0.3: 0.3, 0.6, 0.9, 1.2, then clamped to 1 and 0.7, 0.4, 0.1, -0.2,
        // then clamped to 0 and 0.3.
        if(currentLerp >= 1 && rotateToTarget)
        {
            rotateToTarget = false;
            currentLerp = 1.0f;
        }

        if(currentLerp <= 0 && !rotateToTarget)
        {
            rotateToTarget = true;
            currentLerp = 0.0f;
        }

        if(rotateToTarget)
        {
            currentLerp = currentLerp + DeltaChange;
        }
        else
        {
            currentLerp = currentLerp - DeltaChange;
        }

        // Vector3.Lerp clamps t to 0..1, so an overshoot such as 1.2 shows the target rotation.
        // Euler angles are interpolated per component, not along the shortest turn.
        TransformToRotate.rotation = Quaternion.Euler(Vector3.Lerp(StartRotation, TargetRotation, currentLerp));
        return true;
    }
}

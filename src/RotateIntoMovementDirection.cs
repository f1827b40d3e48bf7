/*
 * Turns a transform about z to face the way it moved between the last two frames. Each execution
 * eases toward that angle by a fraction.
 */
using Assets.Scripts;
using UnityEngine;

public class RotateIntoMovementDirection : ActionBase
{
    public Transform Transform;

    private Vector3 lastPosition;
    private Vector3 currentPosition;

    public float LerpT = 0.1f;

    protected override bool Execute()
    {
        Vector3 dir = (currentPosition - lastPosition).normalized;

        // No turn happens when the movement is effectively zero on x and y.
        if (Mathf.Approximately(dir.x, 0f) && Mathf.Approximately(dir.y, 0f))
            return true;

        // Atan2(x, -y) makes downward movement angle 0. Moving right, (1,0), gives 90 degrees.
        var rotation = Mathf.Rad2Deg * Mathf.Atan2(dir.x, -dir.y);
        Transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Transform.eulerAngles.z, rotation, LerpT));

        return true;
    }

    public void Update()
    {
        // Update shifts the two position samples each frame, so Execute sees the latest frame's
        // movement.
        lastPosition = currentPosition;
        currentPosition = Transform.position;
    }
}

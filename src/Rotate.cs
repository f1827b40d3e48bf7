/*
 * Rotates a transform by a fixed Euler amount on each execution. It can add a separate random
 * extra, from zero up to a maximum, on each axis.
 */
using Assets.Scripts;
using UnityEngine;

public class Rotate : ActionBase
{

    #region Public Properties
    public Transform TransformToRotate;
    public float RandomizationOffsetMax;
    public Vector3 Rotation;
    #endregion

    protected override bool Execute()
    {
        float xRotation = Rotation.x;
        float yRotation = Rotation.y;
        float zRotation = Rotation.z;

        // The offsets only add to the rotation. With Rotation (0,0,10) and a maximum of 5, the z
        // step lies between 10 and 15 degrees.
        if (RandomizationOffsetMax > 0)
        {
            xRotation = xRotation + Random.Range(0.0f, RandomizationOffsetMax);
            yRotation = yRotation + Random.Range(0.0f, RandomizationOffsetMax);
            zRotation = zRotation + Random.Range(0.0f, RandomizationOffsetMax);
        }

        // Transform.Rotate applies the step relative to the current rotation, in local space.
        TransformToRotate.Rotate(new Vector3(xRotation, yRotation, zRotation));

        return true;
    }
}

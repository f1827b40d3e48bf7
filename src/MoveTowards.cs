/*
 * Steps a Rigidbody2D toward a target by MovementSpeed on each execution, using MovePosition. The
 * aim point can stop Distance short of the target. On each axis where the rigidbody is within
 * MinimumDistance of the target, the aim is pushed away along that axis. When the aim lies less
 * than one unit away, nothing moves.
 */
using System;
using UnityEngine;

public class MoveTowards : ActionBase
{
    public GameObject GameObjectToMoveTo;
    public string Tag;
    public Rigidbody2D Rigidbody2D;
    public float MovementSpeed;
    public float MinimumDistance;
    public float MinimumDistanceMultiplicator;
    [Range(0, 100)]
    public float Distance;
    private GameObject gameObjectToMoveTo
    {
        get
        {
            if (GameObjectToMoveTo == null && !string.IsNullOrEmpty(Tag))
            {
                GameObjectToMoveTo = GameObject.FindGameObjectWithTag(Tag);
            }
            return GameObjectToMoveTo;
        }
    }
    protected override bool Execute()
    {
        var aimPoint = this.gameObjectToMoveTo.transform.position;
        if (Distance > 0.001f)
        {
            // Pulls the aim back along the line from this transform, so Distance 2 stops two units
            // before the target; values up to 0.001 count as zero.
            aimPoint -= (aimPoint - this.transform.position).normalized * Distance;
        }
        var distance = this.gameObjectToMoveTo.transform.position.x - this.Rigidbody2D.transform.position.x;
        if (Mathf.Abs(distance) < MinimumDistance)
        {
            if (distance > 0)
            {
                // Example with MinimumDistance 3, multiplier 1 and the target 1 unit to the right:
                // the aim's x drops by 2, to 1 unit left of the rigidbody, so the body moves away.
                aimPoint.x -= (MinimumDistance - distance) * this.MinimumDistanceMultiplicator;
            }
            else
            {
                // This mirrors the other case: a target 1 unit to the left gives x -= (-3 + 1),
                // which pushes the aim 2 units to the right.
                aimPoint.x -= ((-this.MinimumDistance) - distance) * this.MinimumDistanceMultiplicator;
            }
        }

        var distanceY = this.gameObjectToMoveTo.transform.position.y - this.Rigidbody2D.transform.position.y;
        if (Mathf.Abs(distanceY) < MinimumDistance)
        {
            if (distanceY > 0)
            {
                aimPoint.y -= (MinimumDistance - distanceY) * this.MinimumDistanceMultiplicator;
            }
            else
            {
                aimPoint.y -= ((-this.MinimumDistance) - distanceY) * this.MinimumDistanceMultiplicator;
            }
        }

        if ((aimPoint - this.transform.position).magnitude < 1)
        {
            // A magnitude is never negative, so this passes whenever the first test does, and the
            // method returns without moving.
            if  ((aimPoint - this.transform.position).magnitude > -1)
            {
                return true;
            }
        }
        // Each call moves exactly MovementSpeed units toward the aim, whatever the frame time.
        aimPoint = this.transform.position + (aimPoint - this.transform.position).normalized * MovementSpeed;
        this.Rigidbody2D.MovePosition(aimPoint);
        return true;
    }
}

/*
 * Pulls rigidbodies toward a point. Execute first cancels the velocity of every body in range,
 * then runs AttractObjects immediately and every RepeatRate seconds until Stop cancels it. Each
 * tick pulls bodies farther than 2.2 units toward the point and damps those within that distance.
 */
using GameLibrary;
using UnityEngine;
using System;

public class Attractor2D : ActionBase
{
    public LayerMask LayersToInclude;
    [Range(0.1f, 999)]
    public float Radius;
    public Transform StartingPoint;
    [Range(0.1f, 999)]
    public float ForceMultiplicator;
    [Range(0.01f, 2)]
    public float RepeatRate;
    public ForceMode2D ForceMode2D;
    public bool AddTorgue;
    [Range(0.1f, 999)]
    public float TorgueMultiplicator;

    protected override bool Execute()
    {
        foreach (var collider in Physics2D.OverlapCircleAll(StartingPoint.position, Radius, LayersToInclude))
        {
            if (collider.attachedRigidbody != null)
            {
                // Cancels each body's current velocity with an opposite impulse (velocity times mass)
                // so the pull starts from rest.
                collider.attachedRigidbody.AddForce(collider.attachedRigidbody.velocity * -collider.attachedRigidbody.mass, ForceMode2D.Impulse);
            }
        }
        InvokeRepeating("AttractObjects", 0, RepeatRate);

        return true;
    }

    public void AttractObjects()
    {
        foreach (var collider in Physics2D.OverlapCircleAll(StartingPoint.position, Radius, LayersToInclude))
        {
            if (collider.attachedRigidbody != null)
            {
                var direction = (Vector2)(StartingPoint.position - collider.transform.position);
                direction.Normalize();
                var distance = Vector2.Distance(StartingPoint.position, collider.transform.position);
                // Within 2.2 units, each tick applies an impulse of 0.2 times the velocity,
                // opposite to it, which slows bodies near the center instead of pulling them
                // further.
                if (distance <= 2.2f)
                {
                    collider.attachedRigidbody.AddForce(collider.attachedRigidbody.velocity * -0.2f, ForceMode2D.Impulse);
                }
                else
                {
                    // The pull weakens with distance, so ForceMultiplicator 10 at distance 4 gives
                    // 10 / 5 = 2. The force acts where a ray cast from the center toward the body
                    // first hits within Radius.
                    collider.attachedRigidbody.AddForceAtPosition(direction * ForceMultiplicator / (distance + 1),
                        Physics2D.Raycast(StartingPoint.position, direction * -1, Radius).point, ForceMode2D);
                    if (AddTorgue)
                    {
                        // The torque scales with how far the body sits below the center.
                        collider.attachedRigidbody.AddTorque((StartingPoint.position.y - collider.transform.position.y) * TorgueMultiplicator / (distance + 1), ForceMode2D);
                    }
                }
            }
        }
    }

    protected override bool Stop()
    {
        CancelInvoke("AttractObjects");
        return true;
    }
}

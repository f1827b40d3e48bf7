/*
 * Pushes nearby rigidbodies away from a point in a staggered explosion. Execute collects every
 * collider with a rigidbody inside Radius on the chosen layers, records its distance and outward
 * direction, and sorts the list nearest first. It then schedules one AddForce call per entry,
 * delayed in proportion to distance, and each call consumes the head of that shared list.
 */
using GameLibrary;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AddExplosionForce2D : ActionBase
{
    public LayerMask LayersToInclude;
    [Range(0.1f, 999)]
    public float Radius;
    public Transform StartingPoint;
    public string StartingPointTag;
    public ForceMode2D ForceMode2D;
    [Range(0.1f, 999)]
    public float ForceMultiplicator;
    public bool AddTorgue;
    public bool UseDistanceForceDegration;
    [Range(0.1f, 999)]
    public float TorgueMultiplicator;
    [Range(0, 1)]
    public float DistanceTimeMultipler = 0.01f;

    private List<ForceInfo> forces = new List<ForceInfo>();

    public void Start()
    {
        if (!string.IsNullOrEmpty(StartingPointTag))
        {
            // A non-empty tag replaces any assigned StartingPoint with the tagged object's
            // transform.
            StartingPoint = GameObject.FindGameObjectWithTag(StartingPointTag).transform;
        }
    }

    protected override bool Execute()
    {
        forces = new List<ForceInfo>();

        foreach (var collider in Physics2D.OverlapCircleAll(StartingPoint.position, Radius, LayersToInclude))
        {
            if (collider.attachedRigidbody != null)
            {
                var direction = (Vector2)(collider.transform.position - StartingPoint.position);
                direction.Normalize();
                var distance = Vector2.Distance(StartingPoint.position, collider.transform.position);

                forces.Add(new ForceInfo()
                {
                    Distance = distance,
                    Collider2D = collider,
                    Direction = direction
                });
            }
        }

        // Sorting matters because AddForce always takes index 0, and since delays grow with
        // distance the earliest call handles the nearest body. For example, distances 2 and 5 with
        // DistanceTimeMultipler 0.01 fire at 0.02 s and 0.05 s.
        forces = forces.OrderBy(x => x.Distance).ToList();

        foreach (var force in forces)
        {
            Invoke("AddForce", force.Distance * DistanceTimeMultipler);
        }

        return true;
    }

    public void AddForce()
    {
        if(!forces.Any())
        {
            return;
        }

        var forceInfo = forces[0];
        forces.RemoveAt(0);
        var distance = forceInfo.Distance;
        var direction = forceInfo.Direction;

        // With degradation off, every body gets ForceMultiplicator divided by 2; with it on, a
        // multiplicator of 10 at distance 4 gives 10 / 5 = 2.
        if (!UseDistanceForceDegration)
        {
            distance = 1;
        }

        // The entry is already removed, so a destroyed or disabled collider simply loses its push.
        if (forceInfo.Collider2D == null || !forceInfo.Collider2D.isActiveAndEnabled)
        {
            return;
        }

        forceInfo.Collider2D.attachedRigidbody.AddForceAtPosition(direction * ForceMultiplicator / (distance + 1),
            Physics2D.Raycast(StartingPoint.position, direction, Radius).point, ForceMode2D);
        if (AddTorgue)
        {
            forceInfo.Collider2D.attachedRigidbody.AddTorque((forceInfo.Collider2D.transform.position.y - StartingPoint.position.y) * TorgueMultiplicator / (distance + 1), ForceMode2D);
        }
    }

    private class ForceInfo
    {
        public Collider2D Collider2D;
        public float Distance;
        public Vector2 Direction;
    }
}

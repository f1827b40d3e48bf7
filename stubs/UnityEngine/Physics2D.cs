// Stand-in for Unity's 2D physics: bodies integrate velocity and move their transforms; colliders answer queries and send
// enter/exit messages when their shapes start or stop overlapping. No collision response is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>How AddForce applies a force.</summary>
public enum ForceMode2D
{
    Force,
    Impulse
}

/// <summary>A set of layers as a bit mask.</summary>
[Serializable]
public struct LayerMask
{
    [SerializeField] private int mask;

    public int value
    {
        get { return this.mask; }
        set { this.mask = value; }
    }

    public static implicit operator int(LayerMask mask) => mask.mask;
    public static implicit operator LayerMask(int value) => new LayerMask { mask = value };
}

/// <summary>A 2D body: velocity, forces, gravity and drag, moved each fixed step.</summary>
public class Rigidbody2D : Component
{
    [NonSerialized] private Vector2? pendingMove;

    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    public float drag { get; set; }
    public float angularDrag { get; set; } = 0.05f;
    public float mass { get; set; } = 1f;
    public float gravityScale { get; set; } = 1f;
    public bool isKinematic { get; set; }
    public bool simulated { get; set; } = true;

    public Vector2 position
    {
        get { return this.transform.position; }
        set { this.transform.position = new Vector3(value.x, value.y, this.transform.position.z); }
    }

    /// <summary>Rotation around z in degrees.</summary>
    public float rotation
    {
        get { return this.transform.eulerAngles.z; }
        set { this.transform.rotation = Quaternion.Euler(0f, 0f, value); }
    }

    /// <summary>Force: v += F/m*fixedDeltaTime; Impulse: v += F/m (no effect on kinematic bodies).</summary>
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
    {
        if (!this.isKinematic)
            this.velocity += force / this.mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
    }

    public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => this.AddForce(this.transform.rotation * (Vector3)relativeForce, mode);

    public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
    {
        this.AddForce(force, mode);
        var arm = position - this.position;
        this.AddTorque(arm.x * force.y - arm.y * force.x, mode);
    }

    /// <summary>Adds torque (degrees per second); the inertia is taken as the mass.</summary>
    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
    {
        if (!this.isKinematic)
            this.angularVelocity += torque / this.mass * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
    }

    /// <summary>Moves the body to the position at the next fixed step.</summary>
    public void MovePosition(Vector2 position) => this.pendingMove = position;

    internal void Step(float dt)
    {
        if (!this.isKinematic)
        {
            this.velocity = (this.velocity + Physics2D.gravity * this.gravityScale * dt) * (1f / (1f + this.drag * dt));
            this.angularVelocity *= 1f / (1f + this.angularDrag * dt);
        }

        if (this.pendingMove.HasValue)
            this.position = this.pendingMove.Value;
        else if (this.velocity != Vector2.zero)
            this.position += this.velocity * dt;
        this.pendingMove = null;
        if (this.angularVelocity != 0f)
            this.rotation += this.angularVelocity * dt;
    }
}

/// <summary>Base of the 2D shapes (a circle or an axis-aligned box, in world units).</summary>
public abstract class Collider2D : Behaviour
{
    public bool isTrigger { get; set; }
    public Vector2 offset { get; set; }
    public Rigidbody2D attachedRigidbody => this.gameObject.GetComponentInParent<Rigidbody2D>() ?? this.gameObject.GetComponent<Rigidbody2D>();
    public Bounds bounds => new Bounds(this.Center, (Vector3)(this.Extents * 2f));
    internal Vector2 Center => this.transform.TransformPoint(this.offset);

    /// <summary>World half size of the box (the radius twice for circles).</summary>
    internal abstract Vector2 Extents { get; }
    internal abstract bool IsCircle { get; }

    /// <summary>True when the shape overlaps a circle.</summary>
    internal bool Touches(Vector2 center, float radius)
    {
        Vector2 c = this.Center, e = this.Extents;
        if (this.IsCircle)
            return (center - c).sqrMagnitude <= (e.x + radius) * (e.x + radius);
        var closest = new Vector2(Mathf.Clamp(center.x, c.x - e.x, c.x + e.x), Mathf.Clamp(center.y, c.y - e.y, c.y + e.y));
        return (center - closest).sqrMagnitude <= radius * radius;
    }

    internal bool Overlaps(Collider2D other)
    {
        if (other.IsCircle || this.IsCircle)
            return other.IsCircle ? this.Touches(other.Center, other.Extents.x) : other.Touches(this.Center, this.Extents.x);
        Vector2 a = this.Center, b = other.Center, ea = this.Extents, eb = other.Extents;
        return Math.Abs(a.x - b.x) <= ea.x + eb.x && Math.Abs(a.y - b.y) <= ea.y + eb.y;
    }

    /// <summary>Distance along a normalised ray to the shape, or null; 0 when the origin is inside.</summary>
    internal float? Cast(Vector2 origin, Vector2 dir)
    {
        Vector2 c = this.Center, e = this.Extents;
        if (this.Touches(origin, 0f))
            return 0f;
        if (this.IsCircle)
        {
            var m = origin - c;
            float b = Vector2.Dot(m, dir), disc = b * b - m.sqrMagnitude + e.x * e.x;
            return b > 0f || disc < 0f ? (float?)null : -b - (float)Math.Sqrt(disc);
        }

        float near = 0f, far = float.PositiveInfinity;
        for (int axis = 0; axis < 2; axis++)
        {
            float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
            float lo = (axis == 0 ? c.x - e.x : c.y - e.y), hi = (axis == 0 ? c.x + e.x : c.y + e.y);
            if (Math.Abs(d) < 1e-9f)
            {
                if (o < lo || o > hi)
                    return null;
                continue;
            }

            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }

        return near <= far ? near : (float?)null;
    }
}

/// <summary>A circle shape; the radius scales with the larger of the transform's x/y scale.</summary>
public class CircleCollider2D : Collider2D
{
    public float radius { get; set; } = 0.5f;
    internal override bool IsCircle => true;

    internal override Vector2 Extents
    {
        get
        {
            var s = this.transform.lossyScale;
            var r = this.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }
    }
}

/// <summary>A box shape (axis-aligned; the transform's rotation is ignored).</summary>
public class BoxCollider2D : Collider2D
{
    public Vector2 size { get; set; } = Vector2.one;
    internal override bool IsCircle => false;

    internal override Vector2 Extents
    {
        get
        {
            var s = this.transform.lossyScale;
            return new Vector2(Math.Abs(this.size.x * s.x), Math.Abs(this.size.y * s.y)) * 0.5f;
        }
    }
}

/// <summary>Result of a 2D raycast.</summary>
public struct RaycastHit2D
{
    public Collider2D collider { get; internal set; }
    public Vector2 point { get; internal set; }
    public float distance { get; internal set; }
}

/// <summary>What OnCollisionEnter2D/Exit2D receive: the other side of the contact.</summary>
public class Collision2D
{
    public Collider2D collider { get; internal set; }
    public Rigidbody2D rigidbody { get; internal set; }
    public GameObject gameObject => this.rigidbody != null ? this.rigidbody.gameObject : this.collider.gameObject;
}

/// <summary>2D queries, gravity, and the contact bookkeeping run after each fixed step.</summary>
public static class Physics2D
{
    public const int AllLayers = -1;
    public const int DefaultRaycastLayers = ~(1 << 2);

    /// <summary>Overlapping pairs of the last step, and whether each is a trigger contact.</summary>
    internal static readonly Dictionary<(Collider2D, Collider2D), bool> Contacts = new Dictionary<(Collider2D, Collider2D), bool>();

    public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

    private static List<Collider2D> Colliders(int layerMask) => EngineHost.Objects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
        .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers) => Colliders(layerMask).Where(c => c.Touches(point, radius)).ToArray();

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
    {
        var dir = direction.normalized;
        var best = new RaycastHit2D { distance = float.PositiveInfinity };
        foreach (var c in Colliders(layerMask))
        {
            var d = c.Cast(origin, dir);
            if (d.HasValue && d.Value <= distance && d.Value < best.distance)
                best = new RaycastHit2D { collider = c, point = origin + dir * d.Value, distance = d.Value };
        }

        return best.collider != null ? best : new RaycastHit2D();
    }

    /// <summary>One fixed step: bodies move, then enter/exit messages for pairs (at least one with a body) that changed.</summary>
    internal static void Simulate(float dt)
    {
        foreach (var body in EngineHost.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList())
        {
            if (body.simulated && !body.destroyed)
                body.Step(dt);
        }

        var colliders = Colliders(AllLayers);
        var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
        var now = new Dictionary<(Collider2D, Collider2D), bool>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Rigidbody2D ra = bodies[i], rb = bodies[j];
                if ((ra == null && rb == null) || ra == rb)
                    continue;
                bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
                bool dynamic = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                if ((trigger || dynamic) && colliders[i].Overlaps(colliders[j]))
                    now[colliders[i].instanceId < colliders[j].instanceId ? (colliders[i], colliders[j]) : (colliders[j], colliders[i])] = trigger;
            }
        }

        var exited = Contacts.Where(p => !now.ContainsKey(p.Key)).ToList();
        var entered = now.Where(p => !Contacts.ContainsKey(p.Key)).ToList();
        Contacts.Clear();
        foreach (var pair in now)
            Contacts[pair.Key] = pair.Value;
        foreach (var pair in exited.Select(p => (p, "Exit2D")).Concat(entered.Select(p => (p, "Enter2D"))))
        {
            Send(pair.p.Key.Item1, pair.p.Key.Item2, pair.p.Value, pair.Item2);
            Send(pair.p.Key.Item2, pair.p.Key.Item1, pair.p.Value, pair.Item2);
        }
    }

    /// <summary>Sends the message to the collider's object and, if elsewhere, its body's object.</summary>
    private static void Send(Collider2D self, Collider2D other, bool trigger, string suffix)
    {
        if (self.destroyed || self.gameObject.destroyed || !self.gameObject.activeInHierarchy)
            return;
        var body = self.attachedRigidbody;
        object arg = other;
        if (!trigger)
        {
            arg = new Collision2D { collider = other, rigidbody = other.destroyed ? null : other.attachedRigidbody };
        }

        var targets = body != null && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject };
        foreach (var b in targets.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
        {
            if (b.awoken && !b.destroyed)
                b.Send((trigger ? "OnTrigger" : "OnCollision") + suffix, arg, true);
        }
    }
}

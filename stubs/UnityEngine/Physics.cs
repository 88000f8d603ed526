// Plain stand-in of the Unity engine, so that the game runs here: axis-aligned boxes, falling bodies, contacts and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;
}

// An axis-aligned box around the object's world position + center (rotation and scale ignored).
public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;
    internal Vector3 Min => transform.position + center - size * 0.5f;
    internal Vector3 Max => transform.position + center + size * 0.5f;
}

public class Collider2D : Behaviour { }

[Flags]
public enum RigidbodyConstraints
{
    None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
    FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
}

public class Rigidbody : Component
{
    public bool useGravity = true;
    public RigidbodyConstraints constraints;
    public Vector3 velocity;
}

public class Collision
{
    public Collider collider { get; }
    public GameObject gameObject => collider.go;
    public Transform transform => collider.transform;
    internal Collision(Collider other) { collider = other; }
}

internal static class Phys
{
    const float Eps = 1e-4f;
    static HashSet<(Collider, Collider)> pairs = new();
    static HashSet<(Rigidbody, BoxCollider)> contacts = new();

    internal static void Clear() { pairs.Clear(); contacts.Clear(); }

    // A deactivated or destroyed object leaves its overlaps and contacts without a message.
    internal static void Forget(GameObject g)
    {
        pairs.RemoveWhere(p => ReferenceEquals(p.Item1.go, g) || ReferenceEquals(p.Item2.go, g));
        contacts.RemoveWhere(p => ReferenceEquals(p.Item1.go, g) || ReferenceEquals(p.Item2.go, g));
    }

    static bool Ok(Component c) => !c.dead && !c.go.asset && c.go.activeInHierarchy && (c is not Collider k || k.enabled);
    static bool Foot(BoxCollider a, BoxCollider b) { Vector3 a0 = a.Min, a1 = a.Max, b0 = b.Min, b1 = b.Max; return a0.x < b1.x && b0.x < a1.x && a0.z < b1.z && b0.z < a1.z; }
    static bool Overlap(BoxCollider a, BoxCollider b) => Foot(a, b) && a.Min.y < b.Max.y && b.Min.y < a.Max.y;
    static BoxCollider Box(Rigidbody rb) => rb.go.comps.OfType<BoxCollider>().FirstOrDefault(b => b.enabled && !b.isTrigger);
    static bool Mine(Rigidbody rb, Collider b) { for (var t = b.transform; t is not null; t = t.par) if (ReferenceEquals(t, rb.transform)) return true; return false; }
    static Component[] All() => Rt.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).ToArray();

    internal static void Step(float dt)
    {
        var all = All();
        var boxes = all.OfType<BoxCollider>().Where(b => b.enabled).ToArray();
        var bodies = all.OfType<Rigidbody>().ToArray();
        foreach (var rb in bodies) Move(rb, boxes, dt);

        // Contacts: a body's box bottom resting on the top of another solid box.
        var touch = new HashSet<(Rigidbody, BoxCollider)>();
        foreach (var rb in bodies)
        {
            var me = Box(rb);
            if (me is null) continue;
            float bottom = me.Min.y;
            foreach (var b in boxes)
                if (!b.isTrigger && !Mine(rb, b) && Math.Abs(b.Max.y - bottom) <= Eps && Foot(me, b)) touch.Add((rb, b));
        }
        var newContacts = touch.Where(p => !contacts.Contains(p)).ToArray();
        contacts = touch;
        foreach (var (rb, b) in newContacts)
        {
            var me = Box(rb);
            if (me is null || !Ok(rb) || !Ok(b)) continue;
            Rt.SendAll(rb.go, "OnCollisionEnter", new Collision(b));
            Rt.SendAll(b.go, "OnCollisionEnter", new Collision(me));
        }

        // Triggers: a collider of a body overlapping a trigger box of another object.
        var now = new HashSet<(Collider, Collider)>();
        foreach (var rb in bodies)
            foreach (var a in rb.go.comps.OfType<BoxCollider>().Where(c => c.enabled).ToArray())
                foreach (var b in boxes)
                    if (b.isTrigger && !ReferenceEquals(b.go, rb.go) && !now.Contains((b, a)) && Overlap(a, b)) now.Add((a, b));
        var old = pairs;
        pairs = now;
        foreach (var p in old.Where(p => !now.Contains(p)).ToArray())
            if (Ok(p.Item1) && Ok(p.Item2)) { Rt.SendAll(p.Item1.go, "OnTriggerExit", p.Item2); Rt.SendAll(p.Item2.go, "OnTriggerExit", p.Item1); }
        foreach (var p in now.Where(p => !old.Contains(p)).ToArray())
            if (pairs.Contains(p) && Ok(p.Item1) && Ok(p.Item2)) { Rt.SendAll(p.Item1.go, "OnTriggerEnter", p.Item2); Rt.SendAll(p.Item2.go, "OnTriggerEnter", p.Item1); }
    }

    // Gravity and velocity; a falling box stops on the highest solid top it crosses this step.
    static void Move(Rigidbody rb, BoxCollider[] boxes, float dt)
    {
        var k = rb.constraints;
        if (rb.useGravity && (k & RigidbodyConstraints.FreezePositionY) == 0) rb.velocity.y -= 9.81f * dt;
        if ((k & RigidbodyConstraints.FreezePositionX) != 0) rb.velocity.x = 0;
        if ((k & RigidbodyConstraints.FreezePositionY) != 0) rb.velocity.y = 0;
        if ((k & RigidbodyConstraints.FreezePositionZ) != 0) rb.velocity.z = 0;
        Vector3 v = rb.velocity, p = rb.transform.position;
        if (v.x == 0 && v.y == 0 && v.z == 0) return;
        var me = Box(rb);
        if (me is not null && v.y < 0)
        {
            float bottom = me.Min.y, next = bottom + v.y * dt;
            BoxCollider best = null;
            foreach (var b in boxes)
            {
                float top = b.Max.y;
                if (!b.isTrigger && !Mine(rb, b) && top <= bottom + Eps && top >= next && Foot(me, b) && (best is null || top > best.Max.y)) best = b;
            }
            if (best is not null)
            {
                rb.transform.position = new Vector3(p.x + v.x * dt, p.y + best.Max.y - bottom, p.z + v.z * dt);
                rb.velocity.y = 0;
                return;
            }
        }
        rb.transform.position = p + v * dt;
    }

    internal static GameObject Pick()
    {
        float x = Rt.mouse.x, z = Rt.mouse.y;
        BoxCollider best = null;
        foreach (var b in All().OfType<BoxCollider>())
        {
            Vector3 a0 = b.Min, a1 = b.Max;
            if (b.enabled && !b.isTrigger && a0.x <= x && x <= a1.x && a0.z <= z && z <= a1.z && (best is null || a1.y > best.Max.y)) best = b;
        }
        return best?.go;
    }
}

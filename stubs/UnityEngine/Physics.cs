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
    internal Vector3 MinimumCorner => transform.position + center - size * 0.5f;
    internal Vector3 MaximumCorner => transform.position + center + size * 0.5f;
}

public class Collider2D : Behaviour
{
}

[Flags]
public enum RigidbodyConstraints
{
    None = 0,
    FreezePositionX = 2,
    FreezePositionY = 4,
    FreezePositionZ = 8,
    FreezeRotationX = 16,
    FreezeRotationY = 32,
    FreezeRotationZ = 64,
}

public class Rigidbody : Component
{
    public bool useGravity = true;
    public RigidbodyConstraints constraints;
    public Vector3 velocity;
}

// The game only receives it in OnCollisionEnter; nothing here reads it.
public class Collision
{
    internal Collision()
    {
    }
}

internal static class PhysicsWorld
{
    private const float Tolerance = 1e-4f;
    private static HashSet<(Collider BodyCollider, Collider Trigger)> TriggerOverlaps = new();
    private static HashSet<(Rigidbody Body, BoxCollider Support)> Contacts = new();

    internal static void Clear()
    {
        TriggerOverlaps.Clear();
        Contacts.Clear();
    }

    // A deactivated or destroyed object leaves its overlaps and contacts without a message.
    internal static void Forget(GameObject gone)
    {
        TriggerOverlaps.RemoveWhere(p => ReferenceEquals(p.BodyCollider._gameObject, gone) || ReferenceEquals(p.Trigger._gameObject, gone));
        Contacts.RemoveWhere(p => ReferenceEquals(p.Body._gameObject, gone) || ReferenceEquals(p.Support._gameObject, gone));
    }

    private static bool IsActive(Component component)
    {
        return !component._isDestroyed
            && !component._gameObject._isAsset
            && component._gameObject.activeInHierarchy
            && (component is not Collider collider || collider.enabled);
    }

    // Whether two boxes overlap seen from above (on x and z).
    private static bool FootprintsOverlap(BoxCollider first, BoxCollider second)
    {
        Vector3 firstMinimum = first.MinimumCorner;
        Vector3 firstMaximum = first.MaximumCorner;
        Vector3 secondMinimum = second.MinimumCorner;
        Vector3 secondMaximum = second.MaximumCorner;
        return firstMinimum.x < secondMaximum.x && secondMinimum.x < firstMaximum.x
            && firstMinimum.z < secondMaximum.z && secondMinimum.z < firstMaximum.z;
    }

    private static bool BoxesOverlap(BoxCollider first, BoxCollider second)
    {
        return FootprintsOverlap(first, second)
            && first.MinimumCorner.y < second.MaximumCorner.y
            && second.MinimumCorner.y < first.MaximumCorner.y;
    }

    private static BoxCollider SolidBoxOf(Rigidbody body) => body._gameObject._components.OfType<BoxCollider>().FirstOrDefault(b => b.enabled && !b.isTrigger);

    private static bool BelongsTo(Rigidbody body, Collider collider)
    {
        for (var node = collider.transform; node is not null; node = node._parent)
        {
            if (ReferenceEquals(node, body.transform))
            {
                return true;
            }
        }
        return false;
    }

    private static Component[] ActiveComponents() => EngineRuntime.LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o._components).ToArray();

    internal static void Step(float deltaTime)
    {
        var components = ActiveComponents();
        var boxes = components.OfType<BoxCollider>().Where(b => b.enabled).ToArray();
        var bodies = components.OfType<Rigidbody>().ToArray();
        foreach (var body in bodies)
        {
            MoveBody(body, boxes, deltaTime);
        }

        // Contacts: a body's box bottom resting on the top of another solid box.
        var touching = new HashSet<(Rigidbody Body, BoxCollider Support)>();
        foreach (var body in bodies)
        {
            var ownBox = SolidBoxOf(body);
            if (ownBox is null)
            {
                continue;
            }
            float bottom = ownBox.MinimumCorner.y;
            foreach (var box in boxes)
            {
                // Only a body resting on the top of another box counts as a contact. Side or
                // upward hits, which raise OnCollisionEnter in Unity, send nothing here.
                if (!box.isTrigger && !BelongsTo(body, box) && Math.Abs(box.MaximumCorner.y - bottom) <= Tolerance && FootprintsOverlap(ownBox, box))
                {
                    touching.Add((body, box));
                }
            }
        }
        var newContacts = touching.Where(c => !Contacts.Contains(c)).ToArray();
        Contacts = touching;
        foreach (var (body, support) in newContacts)
        {
            if (SolidBoxOf(body) is null || !IsActive(body) || !IsActive(support))
            {
                continue;
            }
            EngineRuntime.SendMessageToObject(body._gameObject, "OnCollisionEnter", new Collision());
            EngineRuntime.SendMessageToObject(support._gameObject, "OnCollisionEnter", new Collision());
        }

        // Triggers: a collider of a body overlapping a trigger box of another object.
        var overlapping = new HashSet<(Collider BodyCollider, Collider Trigger)>();
        foreach (var body in bodies)
        {
            foreach (var bodyBox in body._gameObject._components.OfType<BoxCollider>().Where(b => b.enabled).ToArray())
            {
                foreach (var box in boxes)
                {
                    if (box.isTrigger && !ReferenceEquals(box._gameObject, body._gameObject) && !overlapping.Contains((box, bodyBox)) && BoxesOverlap(bodyBox, box))
                    {
                        overlapping.Add((bodyBox, box));
                    }
                }
            }
        }
        var previous = TriggerOverlaps;
        TriggerOverlaps = overlapping;
        foreach (var pair in previous.Where(p => !overlapping.Contains(p)).ToArray())
        {
            if (IsActive(pair.BodyCollider) && IsActive(pair.Trigger))
            {
                EngineRuntime.SendMessageToObject(pair.BodyCollider._gameObject, "OnTriggerExit", pair.Trigger);
                EngineRuntime.SendMessageToObject(pair.Trigger._gameObject, "OnTriggerExit", pair.BodyCollider);
            }
        }
        // This stub never sends OnTriggerStay, unlike Unity, which sends it on every physics step
        // while a pair keeps overlapping.
        foreach (var pair in overlapping.Where(p => !previous.Contains(p)).ToArray())
        {
            if (TriggerOverlaps.Contains(pair) && IsActive(pair.BodyCollider) && IsActive(pair.Trigger))
            {
                EngineRuntime.SendMessageToObject(pair.BodyCollider._gameObject, "OnTriggerEnter", pair.Trigger);
                EngineRuntime.SendMessageToObject(pair.Trigger._gameObject, "OnTriggerEnter", pair.BodyCollider);
            }
        }
    }

    // Gravity and velocity; a falling box stops on the highest solid top it crosses this step.
    private static void MoveBody(Rigidbody body, BoxCollider[] boxes, float deltaTime)
    {
        var constraints = body.constraints;
        if (body.useGravity && (constraints & RigidbodyConstraints.FreezePositionY) == 0)
        {
            body.velocity.y -= 9.81f * deltaTime;
        }
        if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
        {
            body.velocity.x = 0;
        }
        if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
        {
            body.velocity.y = 0;
        }
        if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
        {
            body.velocity.z = 0;
        }
        Vector3 velocity = body.velocity;
        Vector3 position = body.transform.position;
        if (velocity.x == 0 && velocity.y == 0 && velocity.z == 0)
        {
            return;
        }
        var ownBox = SolidBoxOf(body);
        if (ownBox is not null && velocity.y < 0)
        {
            float bottom = ownBox.MinimumCorner.y;
            float nextBottom = bottom + velocity.y * deltaTime;
            BoxCollider highest = null;
            foreach (var box in boxes)
            {
                float top = box.MaximumCorner.y;
                if (!box.isTrigger && !BelongsTo(body, box) && top <= bottom + Tolerance && top >= nextBottom
                    && FootprintsOverlap(ownBox, box) && (highest is null || top > highest.MaximumCorner.y))
                {
                    highest = box;
                }
            }
            if (highest is not null)
            {
                body.transform.position = new Vector3(position.x + velocity.x * deltaTime, position.y + highest.MaximumCorner.y - bottom, position.z + velocity.z * deltaTime);
                body.velocity.y = 0;
                return;
            }
        }
        // Horizontal and upward motion passes straight through other boxes in this stub, where
        // Unity's solver would block or push the body.
        body.transform.position = position + velocity * deltaTime;
    }
}

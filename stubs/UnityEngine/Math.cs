// Plain stand-in of the Unity engine, so that the game runs here: vectors, rotations, rectangles, colours, math helpers.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3 : IEquatable<Vector3>
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public Vector3 normalized
    {
        get
        {
            float length = magnitude;
            return length > 1e-5f ? this / length : zero;
        }
    }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    // Approximate, as in Unity.
    public static bool operator ==(Vector3 a, Vector3 b)
    {
        Vector3 difference = a - b;
        return difference.x * difference.x + difference.y * difference.y + difference.z * difference.z < 9.99999944E-11f;
    }

    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public bool Equals(Vector3 other) => x == other.x && y == other.y && z == other.z;
    public override bool Equals(object other) => other is Vector3 vector && Equals(vector);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => "(" + Mathf.Format(x) + ", " + Mathf.Format(y) + ", " + Mathf.Format(z) + ")";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    internal Quaternion Inverse => new Quaternion(-x, -y, -z, w);
    private static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp(t, 0f, 1f);
        float sign = Dot(a, b) < 0 ? -1f : 1f;
        var blend = new Quaternion(
            a.x + (sign * b.x - a.x) * t,
            a.y + (sign * b.y - a.y) * t,
            a.z + (sign * b.z - a.z) * t,
            a.w + (sign * b.w - a.w) * t);
        float length = MathF.Sqrt(Dot(blend, blend));
        return length < 1e-6f ? identity : new Quaternion(blend.x / length, blend.y / length, blend.z / length, blend.w / length);
    }

    // Rotation whose forward (z) axis points along `forward`, with y up: the rotation matrix has the columns
    // right, up and forward, turned into a quaternion.
    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 front = forward.normalized;
        // A zero or near-zero direction gives identity here without any message, whereas Unity
        // also logs that the look rotation viewing vector is zero.
        if (front == Vector3.zero)
        {
            return identity;
        }
        Vector3 right = Vector3.Cross(Vector3.up, front);
        right = right.magnitude < 1e-5f ? new Vector3(1, 0, 0) : right.normalized;
        Vector3 top = Vector3.Cross(front, right);
        float trace = right.x + top.y + front.z;
        float scale;
        if (trace > 0)
        {
            scale = MathF.Sqrt(trace + 1f) * 2f;
            return new Quaternion((top.z - front.y) / scale, (front.x - right.z) / scale, (right.y - top.x) / scale, 0.25f * scale);
        }
        if (right.x > top.y && right.x > front.z)
        {
            scale = MathF.Sqrt(1f + right.x - top.y - front.z) * 2f;
            return new Quaternion(0.25f * scale, (top.x + right.y) / scale, (front.x + right.z) / scale, (top.z - front.y) / scale);
        }
        if (top.y > front.z)
        {
            scale = MathF.Sqrt(1f + top.y - right.x - front.z) * 2f;
            return new Quaternion((top.x + right.y) / scale, 0.25f * scale, (front.y + top.z) / scale, (front.x - right.z) / scale);
        }
        scale = MathF.Sqrt(1f + front.z - right.x - top.y) * 2f;
        return new Quaternion((front.x + right.z) / scale, (front.y + top.z) / scale, 0.25f * scale, (right.y - top.x) / scale);
    }
}

// A camera's viewport, in screen fractions.
public struct Rect
{
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}

// The game only declares a field of this type.
public struct Color32
{
}

public static class Mathf
{
    internal static string Format(float value) => value.ToString("F2", CultureInfo.InvariantCulture);
    public static float Abs(float f) => Math.Abs(f);
    public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
}

public static class Random
{
    /// <summary>
    /// Values come from System.Random with its own seed, so the sequence differs from Unity's
    /// generator, and nothing here can set its state as Random.InitState does in Unity.
    /// </summary>
    private static readonly System.Random Generator = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? Generator.Next(minInclusive, maxExclusive) : minInclusive;
}

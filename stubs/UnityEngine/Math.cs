// A stand-in for Unity, written for this project (not Unity's code): vectors, rotations and Mathf.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 toTarget = target - current;
            float distance = toTarget.magnitude;
            if (distance <= maxDistanceDelta || distance == 0f) return target;
            return current + toTarget * (maxDistanceDelta / distance);
        }

        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x + 0f:0.00}, {y + 0f:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    // Kept as Euler angles in degrees, 0 to 360
    public struct Quaternion
    {
        /// <summary>
        /// The Euler angles themselves are stored, so eulerAngles gives back the wrapped angles as
        /// set; Unity stores a quaternion and may return another, equivalent set of angles.
        /// </summary>
        private float ex, ey, ez;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { ex = Wrap(x), ey = Wrap(y), ez = Wrap(z) };
        private static float Wrap(float angle) => (angle % 360f + 360f) % 360f;

        public Vector3 eulerAngles => new Vector3(ex, ey, ez);

        // Rotates around z, then x, then y, as Unity does
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double z = q.ez * Math.PI / 180, x = q.ex * Math.PI / 180, y = q.ey * Math.PI / 180;
            double x1 = v.x * Math.Cos(z) - v.y * Math.Sin(z), y1 = v.x * Math.Sin(z) + v.y * Math.Cos(z), z1 = v.z;
            double y2 = y1 * Math.Cos(x) - z1 * Math.Sin(x), z2 = y1 * Math.Sin(x) + z1 * Math.Cos(x);
            double x3 = x1 * Math.Cos(y) + z2 * Math.Sin(y), z3 = -x1 * Math.Sin(y) + z2 * Math.Cos(y);
            // Each component is rounded to six decimals, which Unity doesn't do.
            return new Vector3((float)Math.Round(x3, 6), (float)Math.Round(y2, 6), (float)Math.Round(z3, 6));
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }
}

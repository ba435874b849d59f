// Stand-in for the game engine's math types (UnityEngine), on System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator -(Vector3 a) => N.Vector3.Negate(a);
        public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);
        public static Vector3 operator *(float d, Vector3 a) => N.Vector3.Multiply(a, d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        /// <summary>
        /// Equals goes through the approximate == here, so vectors a tiny distance apart count as
        /// equal; Unity's Vector3.Equals compares the three components exactly.
        /// </summary>
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => ((N.Vector3)this).GetHashCode();

        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 Min(Vector3 a, Vector3 b) => N.Vector3.Min(a, b);
        public static Vector3 Max(Vector3 a, Vector3 b) => N.Vector3.Max(a, b);
        public static Vector3 Scale(Vector3 a, Vector3 b) => N.Vector3.Multiply(a, b);
        /// <summary>
        /// System.Numerics does not clamp t, so t = 2 between zero and one gives (2, 2, 2); Unity's
        /// Vector3.Lerp clamps t to 0..1 and gives one.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, t);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static implicit operator N.Quaternion(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);
        public static implicit operator Quaternion(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        public static Quaternion operator *(Quaternion a, Quaternion b) => N.Quaternion.Multiply(a, b);
        public static Vector3 operator *(Quaternion q, Vector3 v) => N.Vector3.Transform(v, q);
        public static Quaternion Inverse(Quaternion q) => N.Quaternion.Inverse(q);

        static N.Quaternion axis(N.Vector3 a, float deg) => N.Quaternion.CreateFromAxisAngle(a, deg * Mathf.Deg2Rad);

        // Z first, then X, then Y, as the engine applies Euler angles.
        public static Quaternion Euler(float x, float y, float z) => axis(N.Vector3.UnitY, y) * axis(N.Vector3.UnitX, x) * axis(N.Vector3.UnitZ, z);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                float ex = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1f, 1f));
                float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(deg(ex), deg(ey), deg(ez));
            }
        }

        static float deg(float rad) => (rad * Mathf.Rad2Deg % 360 + 360) % 360;
        public override string ToString() => $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
    }

    public struct Matrix4x4
    {
        public float m00, m11;
        /// <summary>
        /// Only two rows, holding the two stored diagonal values with zeros beside them, are
        /// printed; Unity prints all four rows of the matrix.
        /// </summary>
        public override string ToString() => $"{m00:F5}\t0\t0\t0\n0\t{m11:F5}\t0\t0\n";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        /// <summary>
        /// t is not clamped here: Lerp(0, 10, 1.5f) gives 15, where Unity clamps t to 0..1 and
        /// gives 10.
        /// </summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * t;
    }
}

// A stand-in for the Unity engine's maths types, written for the scripts in src/: Y is up, forward is
// +Z, and Euler angles are degrees applied Z, then X, then Y. System.Numerics does the quaternion work.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Only the members the scripts use exist here; Unity's Vector3 also has zero, forward,
    /// magnitude, Dot and more.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public Vector3 normalized
        {
            get
            {
                float length = (float)Math.Sqrt(x * x + y * y + z * z);
                return length > 1e-5f ? this * (1f / length) : new Vector3();
            }
        }

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.ToNumerics(), b.ToNumerics());

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        internal N.Vector3 ToNumerics() => new N.Vector3(x, y, z);
        internal static Vector3 FromNumerics(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        internal static readonly Quaternion Identity = new Quaternion(N.Quaternion.Identity);

        readonly N.Quaternion m_Value;

        Quaternion(N.Quaternion value) { m_Value = value; }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion(N.Quaternion.Slerp(a.m_Value, b.m_Value, Math.Clamp(t, 0f, 1f)));

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var f = forward.ToNumerics();
            if (f.LengthSquared() < 1e-10f) return Identity;
            f = N.Vector3.Normalize(f);
            var right = N.Vector3.Normalize(N.Vector3.Cross(upwards.ToNumerics(), f));
            var up = N.Vector3.Cross(f, right);
            // Each row is where one of the local axes X, Y and Z ends up.
            var basis = new N.Matrix4x4(right.X, right.Y, right.Z, 0f, up.X, up.Y, up.Z, 0f, f.X, f.Y, f.Z, 0f, 0f, 0f, 0f, 1f);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(basis));
        }

        /// <summary>
        /// Euler is internal in this stub, so scripts can't call it; Unity's Quaternion.Euler is
        /// public and also takes three floats.
        /// </summary>
        internal static Quaternion Euler(Vector3 degrees) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(Radians(degrees.y), Radians(degrees.x), Radians(degrees.z)));

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 forward = Rotate(new Vector3(0f, 0f, 1f)), right = Rotate(new Vector3(1f, 0f, 0f)), up = Rotate(Vector3.up);
                return new Vector3(Degrees(Math.Asin(Math.Clamp(-forward.y, -1f, 1f))), Degrees(Math.Atan2(forward.x, forward.z)),
                    Degrees(Math.Atan2(right.y, up.y)));
            }
        }

        internal Vector3 Rotate(Vector3 v) => Vector3.FromNumerics(N.Vector3.Transform(v.ToNumerics(), m_Value));

        static float Radians(float degrees) => degrees * (float)Math.PI / 180f;

        static float Degrees(double radians)
        {
            float degrees = (float)(radians * 180.0 / Math.PI);
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        /// <summary>
        /// Only the int overload exists here; Unity's Mathf also clamps floats.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        /// <summary>Returns an int from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => s_Random.Next(min, max);
    }
}

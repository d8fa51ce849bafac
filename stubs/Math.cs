// Stand-in for the Unity engine's math types: vectors, quaternions in the engine's convention
// (degrees, left-handed, Euler angles applied Z then X then Y), Mathf and a seedable Random.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => N.Length();
        public static Vector3 operator +(Vector3 a, Vector3 b) => Of(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => Of(a.N - b.N);
        public static Vector3 operator *(Vector3 a, float d) => Of(a.N * d);
        public static Vector3 operator /(Vector3 a, float d) => Of(a.N / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
        internal N.Vector3 N => new N.Vector3(x, y, z);
        internal static Vector3 Of(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        const float Deg = MathF.PI / 180;
        internal N.Quaternion q;
        public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };

        /// <summary>Z, then X, then Y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg) };
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Inverse(Quaternion rotation) => new Quaternion { q = N.Quaternion.Inverse(rotation.q) };
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)) };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.Of(N.Vector3.Transform(v.N, r.q));

        /// <summary>The rotation whose forward (z) is the given direction and whose up stays near the world's.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude == 0) return identity;
            var z = N.Vector3.Normalize(forward.N);
            var x = N.Vector3.Cross(N.Vector3.UnitY, z);
            x = x == N.Vector3.Zero ? N.Vector3.UnitX : N.Vector3.Normalize(x);
            var y = N.Vector3.Cross(z, x);
            return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)) };
        }

        public Vector3 eulerAngles
        {
            get
            {
                float X = MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
                float Y = MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float Z = MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                static float Wrap(float a) => (a / Deg % 360 + 360) % 360;
                return new Vector3(Wrap(X), Wrap(Y), Wrap(Z));
            }
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static float Asin(float f) => MathF.Asin(f);
        public static float Atan(float f) => MathF.Atan(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    /// <summary>As the engine's: int ranges leave out the max, float ranges don't.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random();
        /// <summary>
        /// The same seed gives a different sequence here than in Unity, whose generator is not
        /// System.Random.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>
        /// System.Random throws when max is below min, while Unity's Range returns a number between
        /// the two.
        /// </summary>
        public static int Range(int min, int max) => rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));
    }
}

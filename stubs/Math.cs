// Stand-in for Unity's maths types (Vector2, Vector2Int, Vector3, Quaternion, Mathf, Color);
// System.Numerics does the quaternion algebra.
using Numerics = System.Numerics;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Vector2Int(int x, int y);

    /// <summary>
    /// Equality here is the record struct's exact comparison of all three floats, whereas Unity's
    /// Vector3 == operator treats two vectors closer than about 1e-5 as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 right => new(1, 0, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    }

    public record struct Color(float r, float g, float b, float a = 1);

    public struct Quaternion
    {
        private const float Deg2Rad = MathF.PI / 180;
        private Numerics.Quaternion _q;

        private Quaternion(Numerics.Quaternion q) => _q = q;

        public static Quaternion identity => new(Numerics.Quaternion.Identity);

        /// <summary>Unity's order: z first, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new(Numerics.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion LookRotation(Vector3 forward)
        {
            var d = forward.normalized;
            return Euler(MathF.Asin(Math.Clamp(-d.y, -1, 1)) / Deg2Rad, MathF.Atan2(d.x, d.z) / Deg2Rad, 0);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new(Numerics.Quaternion.Slerp(a._q, b._q, Math.Clamp(t, 0, 1)));

        public static Quaternion Inverse(Quaternion rotation) => new(Numerics.Quaternion.Inverse(rotation._q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a._q * b._q);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var p = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation._q);
            return new Vector3(p.X, p.Y, p.Z);
        }

        public Vector3 eulerAngles
        {
            get
            {
                var (x, y, z, w) = (_q.X, _q.Y, _q.Z, _q.W);
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1))),
                    Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        private static float Degrees(float radians)
        {
            var d = radians / Deg2Rad % 360;
            return d < 0 ? d + 360 : d;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }
}

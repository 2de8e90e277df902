// A stand-in for the Unity engine, written for this project: only what the scripts and the start use.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(Dot(this, this)); }
        }

        public Vector3 normalized
        {
            // Unity gives zero for any magnitude up to 1e-5; here only an exact zero does.
            get { return magnitude == 0 ? new Vector3() : this / magnitude; }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float f)
        {
            return new Vector3(a.x * f, a.y * f, a.z * f);
        }

        public static Vector3 operator *(float f, Vector3 a)
        {
            return a * f;
        }

        public static Vector3 operator /(Vector3 a, float f)
        {
            return new Vector3(a.x / f, a.y / f, a.z / f);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // This compares each part exactly, whereas Unity's == counts vectors as equal when
            // their difference is shorter than about 1e-5.
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = from.magnitude * to.magnitude;
            if(lengths == 0)
            {
                return 0;
            }
            return (float)(Math.Acos(Math.Clamp(Dot(from, to) / lengths, -1f, 1f)) / Mathf.Deg2Rad);
        }

        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            return Dot(axis, Cross(from, to)) < 0 ? -Angle(from, to) : Angle(from, to);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp(t, 0, 1);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            if(toTarget.magnitude <= maxDistanceDelta)
            {
                return target;
            }
            return current + toTarget.normalized * maxDistanceDelta;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 axis = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return angleAxis(euler.y, new Vector3(0, 1, 0)) * angleAxis(euler.x, new Vector3(1, 0, 0)) * angleAxis(euler.z, new Vector3(0, 0, 1));
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float dot = Math.Clamp(from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w, -1f, 1f);
            if(dot < 0)
            {
                to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
                dot = -dot;
            }
            float half = (float)Math.Acos(dot);
            float degrees = 2 * half / Mathf.Deg2Rad;
            if(degrees <= maxDegreesDelta || half < 1e-6f)
            {
                return to;
            }
            float t = maxDegreesDelta / degrees;
            float a = (float)(Math.Sin((1 - t) * half) / Math.Sin(half));
            float b = (float)(Math.Sin(t * half) / Math.Sin(half));
            return new Quaternion(from.x * a + to.x * b, from.y * a + to.y * b, from.z * a + to.z * b, from.w * a + to.w * b);
        }

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            if(axis.magnitude < 1e-6f && Vector3.Dot(from, to) < 0)
            {
                axis = Vector3.Cross(from, Math.Abs(from.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0));
            }
            return angleAxis(Vector3.Angle(from, to), axis);
        }

        internal static Quaternion angleAxis(float degrees, Vector3 axis)
        {
            Vector3 unit = axis.normalized;
            if(unit == new Vector3())
            {
                return identity;
            }
            float half = degrees * Mathf.Deg2Rad / 2;
            float sin = (float)Math.Sin(half);
            return new Quaternion(unit.x * sin, unit.y * sin, unit.z * sin, (float)Math.Cos(half));
        }

        internal static Quaternion inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        internal static Quaternion lookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            Vector3 right = Vector3.Cross(Vector3.up, f).normalized;
            if(right == new Vector3())
            {
                right = new Vector3(1, 0, 0);
            }
            Vector3 u = Vector3.Cross(f, right);
            float trace = right.x + u.y + f.z;
            if(trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - right.z) / s, (right.y - u.x) / s, s / 4);
            }
            if(right.x > u.y && right.x > f.z)
            {
                float s = (float)Math.Sqrt(1 + right.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + right.y) / s, (f.x + right.z) / s, (u.z - f.y) / s);
            }
            if(u.y > f.z)
            {
                float s = (float)Math.Sqrt(1 + u.y - right.x - f.z) * 2;
                return new Quaternion((u.x + right.y) / s, s / 4, (f.y + u.z) / s, (f.x - right.z) / s);
            }
            float k = (float)Math.Sqrt(1 + f.z - right.x - u.y) * 2;
            return new Quaternion((f.x + right.z) / k, (f.y + u.z) / k, k / 4, (right.y - u.x) / k);
        }
    }

    /// <summary>
    /// Unlike Unity's Color, there is no alpha.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color yellow
        {
            get { return new Color(1, 0.92f, 0.016f); }
        }

        public static Color green
        {
            get { return new Color(0, 1, 0); }
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }
    }
}

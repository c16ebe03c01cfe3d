// Stand-in for Unity 4's value types and Random (UnityEngine): Vector3, Quaternion, Color, Rect,
// Mathf, Random. Only the members the scripts and the other stand-ins call.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Unity turns about z, then x, then y.
		public static Quaternion Euler(Vector3 e)
		{
			float d = (float)(Math.PI / 180.0);
			System.Numerics.Quaternion q = System.Numerics.Quaternion.CreateFromYawPitchRoll(e.y * d, e.x * d, e.z * d);
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			System.Numerics.Quaternion q = System.Numerics.Quaternion.Multiply(new System.Numerics.Quaternion(a.x, a.y, a.z, a.w), new System.Numerics.Quaternion(b.x, b.y, b.z, b.w));
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), new System.Numerics.Quaternion(q.x, q.y, q.z, q.w));
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Abs(float a) { return Math.Abs(a); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	/// <summary>
	/// Unity's Random: the int Range leaves out its max, the float Range takes it in. The seed is
	/// settable, so a run can be repeated.
	/// </summary>
	public static class Random
	{
		/// <summary>
		/// The generator starts seeded with 0, so runs repeat even before seed is set, and a given
		/// seed yields System.Random's sequence; Unity seeds its own generator at startup, and its
		/// numbers for a seed differ from these.
		/// </summary>
		static System.Random rnd = new System.Random(0);
		static int iSeed;
		public static int seed { get { return iSeed; } set { iSeed = value; rnd = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)(rnd.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min); }
	}
}

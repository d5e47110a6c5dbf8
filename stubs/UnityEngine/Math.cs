// Stand-in for the Unity engine (not the real engine): Vector3, Quaternion, Color, Mathf and Random.
using System;
using System.Globalization;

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

		public static Vector3 zero => new Vector3(0f, 0f, 0f);

		public static Vector3 one => new Vector3(1f, 1f, 1f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 operator *(float d, Vector3 a) => a * d;

		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1E-05f;

		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;

		public override int GetHashCode() => HashCode.Combine(x, y, z);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	// Holds Euler angles in degrees; new Quaternion() and default(Quaternion) are the identity.
	public struct Quaternion
	{
		/// <summary>
		/// Unity's Quaternion stores the four components x, y, z and w and composes rotations; this
		/// stub keeps only the Euler angles it was given, with no quaternion arithmetic.
		/// </summary>
		Vector3 euler;

		public static Quaternion identity => new Quaternion();

		public static Quaternion Euler(float x, float y, float z) => new Quaternion { euler = new Vector3(x, y, z) };

		public Vector3 eulerAngles
		{
			get { return Normalize(euler); }
			set { euler = value; }
		}

		// Each angle in [0, 360).
		internal static Vector3 Normalize(Vector3 v) => new Vector3(Angle(v.x), Angle(v.y), Angle(v.z));

		static float Angle(float a)
		{
			a %= 360f;
			if (a < 0f)
				a += 360f;
			return a >= 360f ? 0f : a;
		}

		public override string ToString() => eulerAngles.ToString();
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1f, 1f, 1f);

		public static Color gray => new Color(0.5f, 0.5f, 0.5f);

		public static Color red => new Color(1f, 0f, 0f);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		// Rounds halves to the even number, as Unity does.
		public static int RoundToInt(float f) => (int)Math.Round(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

		// Turns the short way round from a toward b.
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = (b - a) - (float)Math.Floor((b - a) / 360f) * 360f;
			if (delta > 180f)
				delta -= 360f;
			return a + delta * Clamp(t, 0f, 1f);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		// The upper bound is excluded.
		public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

		// Both bounds are included.
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}

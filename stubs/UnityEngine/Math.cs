// Stand-in for the Unity engine's math types: Unity does not run here. Written from the callers in
// src/ and example/; the rotations are handed on to System.Numerics.
using System;
using System.Globalization;
using SN = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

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

		internal Vector3(SN.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal SN.Vector3 n { get { return new SN.Vector3(x, y, z); } }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return n.Length(); } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Normalize()
		{
			this = Normalize(this);
		}

		/// <summary>
		/// A zero vector stays zero.
		/// </summary>
		public static Vector3 Normalize(Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v * (1f / m) : zero;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(SN.Vector3.Lerp(a.n, b.n, Mathf.Clamp01(t)));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.n + b.n); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.n - b.n); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.n * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.n * d); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static Vector4 Lerp(Vector4 a, Vector4 b, float t)
		{
			SN.Vector4 v = SN.Vector4.Lerp(new SN.Vector4(a.x, a.y, a.z, a.w), new SN.Vector4(b.x, b.y, b.z, b.w), Mathf.Clamp01(t));
			return new Vector4(v.X, v.Y, v.Z, v.W);
		}
	}

	public struct Quaternion
	{
		internal SN.Quaternion q;

		internal Quaternion(SN.Quaternion q)
		{
			this.q = q;
		}

		public static Quaternion identity { get { return new Quaternion(SN.Quaternion.Identity); } }

		/// <summary>
		/// Degrees, applied z, then x, then y.
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			float rad = Mathf.PI / 180f;
			return new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(euler.y * rad, euler.x * rad, euler.z * rad));
		}

		/// <summary>
		/// +z goes to forward and +y towards up.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			// A zero forward gives NaN in every component here, whereas Unity returns the identity
			// rotation.
			SN.Vector3 f = SN.Vector3.Normalize(forward.n);
			SN.Vector3 r = SN.Vector3.Normalize(SN.Vector3.Cross(up.n, f));
			SN.Vector3 u = SN.Vector3.Cross(f, r);
			SN.Matrix4x4 m = new SN.Matrix4x4(r.X, r.Y, r.Z, 0f, u.X, u.Y, u.Z, 0f, f.X, f.Y, f.Z, 0f, 0f, 0f, 0f, 1f);
			return new Quaternion(SN.Quaternion.Normalize(SN.Quaternion.CreateFromRotationMatrix(m)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion(SN.Quaternion.Slerp(a.q, b.q, t));
		}

		internal Quaternion inverse { get { return new Quaternion(SN.Quaternion.Inverse(q)); } }

		/// <summary>
		/// Degrees in 0..360, such that Euler(eulerAngles) is this rotation.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 ex = this * Vector3.right, ey = this * Vector3.up, ez = this * Vector3.forward;
				float deg = 180f / Mathf.PI;
				float x = (float)Math.Asin(Math.Clamp(-ez.y, -1f, 1f));
				float y, z;
				if(Math.Abs(ez.y) < 0.9999f)
				{
					y = Mathf.Atan2(ez.x, ez.z);
					z = Mathf.Atan2(ex.y, ey.y);
				}
				else
				{
					y = Mathf.Atan2(-ex.z, ex.x);
					z = 0f;
				}
				return new Vector3(Wrap(x * deg), Wrap(y * deg), Wrap(z * deg));
			}
		}

		static float Wrap(float a)
		{
			a %= 360f;
			return a < 0f ? a + 360f : a;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }
		public static Vector3 operator *(Quaternion a, Vector3 v) { return new Vector3(SN.Vector3.Transform(v.n, a.q)); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Clamp01(float v) { return Math.Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}
}

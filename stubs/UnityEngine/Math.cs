// Stands in for the Unity engine: maths (Vector2, Vector3, Quaternion, Mathf, Color, Rect, LayerMask, Random,
// Gradient, AnimationCurve).
// Unity's conventions: left-handed, Y up, Euler angles in degrees applied Z, then X, then Y.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 up => new Vector2(0, 1);
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
		public static Vector2 operator *(float f, Vector2 a) => a * f;
		public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.x / f, a.y / f);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:F1}, {y:F1})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
		}
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				float sx = 2 * (w * x - y * z), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y), cx = (float)Math.Sqrt(m02 * m02 + m22 * m22), ey, ez;
				float ex = (float)Math.Atan2(sx, cx);
				if (cx > 1e-4f)
				{
					ey = (float)Math.Atan2(m02, m22);
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else
				{
					ey = (float)Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
			set { this = Euler(value); }
		}
		static float Deg(float rad) { float d = rad * Mathf.Rad2Deg % 360f; return d < 0 ? d + 360f : d; }

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero direction quietly gives identity; Unity also returns identity but logs that
			// the look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.up, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// rotation matrix with columns r, u, f -> quaternion
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0) { float s = (float)Math.Sqrt(tr + 1) * 2; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4); }
			else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; q = new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
			else if (m11 > m22) { float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; q = new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s); }
			else { float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s); }
			return Normalize(q);
		}

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static float Angle(Quaternion a, Quaternion b) => (float)Math.Acos(Math.Min(Math.Abs(Dot(a, b)), 1f)) * 2 * Mathf.Rad2Deg;
		static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1e-8f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float d = Dot(a, b);
			if (d < 0) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			if (d > 0.9995f) return Lerp(a, b, t);
			double th = Math.Acos(d), s = Math.Sin(th);
			float wa = (float)(Math.Sin((1 - t) * th) / s), wb = (float)(Math.Sin(t * th) / s);
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			return angle == 0 ? to : Slerp(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(q x v) + 2 q x (q x v)
			Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		public override string ToString() => $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float MoveTowards(float current, float target, float maxDelta) =>
			Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
		public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0, length);
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - Math.Abs(t - length); }
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);

		// Gradient noise (Perlin's improved noise at z = 0), mapped to about 0..1 like Unity's.
		static readonly int[] perm = MakePerm();
		static int[] MakePerm()
		{
			var r = new System.Random(0); int[] p = new int[512], s = new int[256];
			for (int i = 0; i < 256; i++) s[i] = i;
			for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); (s[i], s[j]) = (s[j], s[i]); }
			for (int i = 0; i < 512; i++) p[i] = s[i & 255];
			return p;
		}
		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		static float Grad(int h, float x, float y) { h &= 7; float u = h < 4 ? x : y, v = h < 4 ? y : x; return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v); }
		/// <summary>
		/// The permutation comes from System.Random seeded with 0, so results repeat between runs
		/// but are not the values Unity returns for the same x and y, and the clamp keeps them
		/// within 0 to 1.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y), X = xi & 255, Y = yi & 255;
			x -= xi; y -= yi;
			float u = Fade(x), v = Fade(y);
			int a = perm[X] + Y, b = perm[X + 1] + Y;
			float n = Lerp0(v, Lerp0(u, Grad(perm[a], x, y), Grad(perm[b], x - 1, y)), Lerp0(u, Grad(perm[a + 1], x, y - 1), Grad(perm[b + 1], x - 1, y - 1)));
			return Clamp01(0.5f + n * 0.5f);
		}
		static float Lerp0(float t, float a, float b) => a + t * (b - a);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>
		/// Seeds System.Random, so a given seed yields a different sequence from the one Unity's
		/// generator gives for that seed.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }
		/// <summary>0..1, both inclusive.</summary>
		public static float value => rng.Next(0x1000001) / (float)0x1000000;
		public static int Range(int min, int max) => max > min ? min + rng.Next(max - min) : min;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static Vector3 insideUnitSphere
		{
			get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1); return v; }
		}
		public static Vector3 onUnitSphere
		{
			get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1e-4f); return v.normalized; }
		}
	}

	public struct GradientColorKey
	{
		public Color color; public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}
	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
		/// <summary>
		/// The given arrays are kept as they are, not copied, so later edits to them change this
		/// gradient; Unity copies the keys and its colorKeys and alphaKeys give copies back.
		/// </summary>
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
		public Color Evaluate(float time)
		{
			Color c = Pick(colorKeys.Length, i => colorKeys[i].time, i => colorKeys[i].color, time, Color.white);
			c.a = Pick(alphaKeys.Length, i => alphaKeys[i].time, i => new Color(0, 0, 0, alphaKeys[i].alpha), time, Color.white).a;
			return c;
		}
		// keys are sorted by time; before the first / after the last key the end key holds
		static Color Pick(int n, Func<int, float> t, Func<int, Color> v, float time, Color none)
		{
			if (n == 0) return none;
			if (time <= t(0)) return v(0);
			for (int i = 1; i < n; i++)
				if (time <= t(i)) return Color.Lerp(v(i - 1), v(i), (time - t(i - 1)) / Math.Max(t(i) - t(i - 1), 1e-6f));
			return v(n - 1);
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Evaluates linearly between its keys (sorted by time), holding the end values outside them.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		/// <summary>
		/// Unity blends between keys along their tangents, which by default makes a smooth curve,
		/// so values between keys differ from this straight-line blend; a curve from Linear is
		/// straight in both, for example keys (0, 0) and (2, 10) give 5 at time 1.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / Math.Max(keys[i].time - keys[i - 1].time, 1e-6f));
			return keys[keys.Length - 1].value;
		}
	}
}

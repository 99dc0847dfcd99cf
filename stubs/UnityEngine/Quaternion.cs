// Stand-in for the Unity engine: Quaternion.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis == Vector3.zero) return identity;
			double h = angle * Math.PI / 360.0, s = Math.Sin(h);
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
		}

		// Unity's order: about Z first, then X, then Y.
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		// Inverse of Euler, each angle in 0..360.
		public Vector3 eulerAngles
		{
			get
			{
				Norm(out double qx, out double qy, out double qz, out double qw);
				double m12 = 2 * (qy * qz - qw * qx), ex, ey, ez;
				if (Math.Abs(m12) < 0.999999)
				{
					ex = Math.Asin(-m12);
					ey = Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy));
					ez = Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz));
				}
				else
				{
					// Gimbal lock: put all of the roll into y.
					double m00 = 1 - 2 * (qy * qy + qz * qz), m01 = 2 * (qx * qy - qw * qz);
					ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
					ey = m12 < 0 ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
					ez = 0;
				}
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		static float Deg(double r)
		{
			double d = r * 180.0 / Math.PI % 360.0;
			if (d < 0) d += 360.0;
			return d >= 359.9999 ? 0f : (float)d;
		}

		void Norm(out double qx, out double qy, out double qz, out double qw)
		{
			double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
			if (n < 1e-12) n = 1;
			qx = x / n; qy = y / n; qz = z / n; qw = w / n;
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero)
			{
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r == Vector3.zero) return FromToRotation(Vector3.forward, f);
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix with columns r, u, f to quaternion.
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float t = m00 + m11 + m22, s;
			if (t > 0f)
			{
				s = (float)Math.Sqrt(t + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4f);
			}
			if (m00 > m11 && m00 > m22)
			{
				s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(s / 4f, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, s / 4f, (m12 + m21) / s, (m02 - m20) / s);
			}
			s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4f, (m10 - m01) / s);
		}
		public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot(a, b);
			if (d >= 1f - 1e-6f) return identity;
			if (d <= -1f + 1e-6f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}
		public void SetFromToRotation(Vector3 from, Vector3 to) { this = FromToRotation(from, to); }

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(Dot(q, q));
			return n < 1e-6f ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// Normalised linear blend along the shorter way; t clamped to 0..1.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(a, b) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			a = Normalize(a); b = Normalize(b);
			double d = Dot(a, b);
			if (d < 0) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			if (d > 0.9995) return Lerp(a, b, t);
			double th = Math.Acos(d), sa = Math.Sin((1 - t) * th) / Math.Sin(th), sb = Math.Sin(t * th) / Math.Sin(th);
			return new Quaternion((float)(a.x * sa + b.x * sb), (float)(a.y * sa + b.y * sb), (float)(a.z * sa + b.z * sb), (float)(a.w * sa + b.w * sb));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			Vector3 u = new Vector3(q.x, q.y, q.z), t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		// Unity: equal when the dot product is above 0.999999.
		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}

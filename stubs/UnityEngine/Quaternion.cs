// Stand-in for Unity's Quaternion: rotations as Unity defines them (Euler applies z, then x, then y; eulerAngles in 0..360).
namespace UnityEngine
{
	[System.Serializable]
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

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix entries of this quaternion, read back as Ry * Rx * Rz; near x = +-90 z is taken as 0.
				double m02 = 2.0 * (x * z + w * y), m22 = 1.0 - 2.0 * (x * x + y * y);
				double m10 = 2.0 * (x * y + w * z), m11 = 1.0 - 2.0 * (x * x + z * z);
				double m12 = 2.0 * (y * z - w * x), m00 = 1.0 - 2.0 * (y * y + z * z), m20 = 2.0 * (x * z - w * y);
				double cx = System.Math.Sqrt(m02 * m02 + m22 * m22), ex, ey, ez;
				if (cx > 1e-3)
				{
					ex = System.Math.Atan2(-m12, cx);
					ey = System.Math.Atan2(m02, m22);
					ez = System.Math.Atan2(m10, m11);
				}
				else
				{
					ex = m12 < 0.0 ? System.Math.PI / 2 : -System.Math.PI / 2;
					ey = System.Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(Wrap360((float)(ex * (180.0 / System.Math.PI))), Wrap360((float)(ey * (180.0 / System.Math.PI))), Wrap360((float)(ez * (180.0 / System.Math.PI))));
			}
			set
			{
				this = Euler(value);
			}
		}

		private static float Wrap360(float a)
		{
			a %= 360f;
			if (a < 0f)
			{
				a += 360f;
			}
			return a >= 360f ? 0f : a + 0f;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = System.MathF.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, System.MathF.Cos(h));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = System.MathF.Min(System.MathF.Abs(Dot(a, b)), 1f);
			return d > 0.999999f ? 0f : System.MathF.Acos(d) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float m = System.MathF.Sqrt(Dot(q, q));
			return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(a, b) < 0f ? -t : t;
			return Normalize(new Quaternion(a.x * (1f - t) + b.x * s, a.y * (1f - t) + b.y * s, a.z * (1f - t) + b.z * s, a.w * (1f - t) + b.w * s));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float d = Dot(a, b);
			if (d < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				d = -d;
			}
			float wa = 1f - t, wb = t;
			if (d < 0.9995f)
			{
				float th = System.MathF.Acos(d), s = System.MathF.Sin(th);
				wa = System.MathF.Sin(wa * th) / s;
				wb = System.MathF.Sin(wb * th) / s;
			}
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float a = Angle(from, to);
			return a == 0f ? to : SlerpUnclamped(from, to, System.MathF.Min(1f, maxDegreesDelta / a));
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross(from, to);
			if (axis.sqrMagnitude < 1e-12f)
			{
				if (Vector3.Dot(from, to) >= 0f)
				{
					return identity;
				}
				axis = Vector3.Cross(from, System.MathF.Abs(from.normalized.x) < 0.9f ? Vector3.right : Vector3.up);
			}
			return AngleAxis(Vector3.Angle(from, to), axis);
		}

		// The rotation whose z axis points along forward and whose y axis lies in the plane of forward and upwards.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here with no message. Unity also returns identity but
			// logs that the viewing vector is zero.
			if (f == Vector3.zero)
			{
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			if (r == Vector3.zero)
			{
				return FromToRotation(Vector3.forward, f);
			}
			Vector3 u = Vector3.Cross(f, r);
			float m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
			float tr = m00 + m11 + m22, s;
			if (tr > 0f)
			{
				s = System.MathF.Sqrt(tr + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				s = System.MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				s = System.MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			s = System.MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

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
			float xx = q.x * q.x * 2f, yy = q.y * q.y * 2f, zz = q.z * q.z * 2f;
			float xy = q.x * q.y * 2f, xz = q.x * q.z * 2f, yz = q.y * q.z * 2f;
			float wx = q.w * q.x * 2f, wy = q.w * q.y * 2f, wz = q.w * q.z * 2f;
			return new Vector3(
				(1f - yy - zz) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - xx - zz) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - xx - yy) * v.z);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

		public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		public override int GetHashCode() => System.HashCode.Combine(x, y, z, w);
	}
}

// Stand-in for the Unity engine: UnityEngine.Quaternion (value type with Unity's semantics).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Rotation as a unit quaternion (x, y, z, w). Euler angles follow Unity's convention: degrees,
	/// applied around z first, then x, then y (Euler(x, y, z) = AngleAxis(y, up) * AngleAxis(x,
	/// right) * AngleAxis(z, forward)).
	/// </summary>
	public struct Quaternion : IEquatable<Quaternion>, IFormattable
	{
		public const float kEpsilon = 0.000001F;

		public float x;
		public float y;
		public float z;
		public float w;

		static readonly Quaternion identityQuaternion = new Quaternion(0F, 0F, 0F, 1F);

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return identityQuaternion; } }

		/// <summary>Euler angles in degrees, each in 0..360.</summary>
		public Vector3 eulerAngles
		{
			get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
			set { this = Euler(value); }
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>Angle in degrees between two rotations (0..180).</summary>
		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1.0F);
			return IsEqualUsingDot(dot) ? 0.0f : Mathf.Acos(dot) * 2.0F * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float sqrMag = Dot(rotation, rotation);
			if (sqrMag < Mathf.Epsilon)
			{
				return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
			}
			float inv = 1F / sqrMag;
			return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return FromEulerRad(new Vector3(x, y, z) * Mathf.Deg2Rad);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return FromEulerRad(euler * Mathf.Deg2Rad);
		}

		/// <summary>Rotation of angle degrees around axis; identity for a (nearly) zero axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (mag < 0.000001)
			{
				return identity;
			}
			double half = angle * Mathf.Deg2Rad * 0.5;
			double s = Math.Sin(half) / mag;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		/// <summary>Shortest rotation turning fromDirection onto toDirection.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			double fromMag = Math.Sqrt((double)fromDirection.x * fromDirection.x + (double)fromDirection.y * fromDirection.y + (double)fromDirection.z * fromDirection.z);
			double toMag = Math.Sqrt((double)toDirection.x * toDirection.x + (double)toDirection.y * toDirection.y + (double)toDirection.z * toDirection.z);
			if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon)
			{
				return identity;
			}
			double ax = fromDirection.x / fromMag, ay = fromDirection.y / fromMag, az = fromDirection.z / fromMag;
			double bx = toDirection.x / toMag, by = toDirection.y / toMag, bz = toDirection.z / toMag;
			double dot = ax * bx + ay * by + az * bz;
			if (dot < -0.999999)
			{
				// Opposite directions: half a turn around the axis perpendicular to from and to the
				// coordinate axis least aligned with it.
				double ex = 0.0, ey = 0.0, ez = 0.0;
				if (Math.Abs(ax) < Math.Abs(ay))
				{
					if (Math.Abs(ax) < Math.Abs(az))
					{
						ex = 1.0;
					}
					else
					{
						ez = 1.0;
					}
				}
				else
				{
					if (Math.Abs(ay) < Math.Abs(az))
					{
						ey = 1.0;
					}
					else
					{
						ez = 1.0;
					}
				}
				double px = ey * az - ez * ay;
				double py = ez * ax - ex * az;
				double pz = ex * ay - ey * ax;
				double pMag = Math.Sqrt(px * px + py * py + pz * pz);
				return new Quaternion((float)(px / pMag), (float)(py / pMag), (float)(pz / pMag), 0F);
			}
			double cx = ay * bz - az * by;
			double cy = az * bx - ax * bz;
			double cz = ax * by - ay * bx;
			double qw = 1.0 + dot;
			double qMag = Math.Sqrt(cx * cx + cy * cy + cz * cz + qw * qw);
			return new Quaternion((float)(cx / qMag), (float)(cy / qMag), (float)(cz / qMag), (float)(qw / qMag));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>
		/// Rotation whose z axis looks along forward and whose y axis is as close to upwards as
		/// possible; identity for a zero forward, and the shortest turn from Vector3.forward when
		/// upwards is parallel to forward.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fMag = Math.Sqrt((double)forward.x * forward.x + (double)forward.y * forward.y + (double)forward.z * forward.z);
			if (fMag < Vector3.kEpsilon)
			{
				// A zero forward gives identity here without logging anything, whereas Unity also
				// writes "Look rotation viewing vector is zero" to the console before returning
				// identity.
				return identity;
			}
			double fx = forward.x / fMag, fy = forward.y / fMag, fz = forward.z / fMag;
			// right = upwards x forward
			double rx = upwards.y * fz - upwards.z * fy;
			double ry = upwards.z * fx - upwards.x * fz;
			double rz = upwards.x * fy - upwards.y * fx;
			double rMag = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			if (rMag < 1e-6)
			{
				return FromToRotation(Vector3.forward, forward);
			}
			rx /= rMag;
			ry /= rMag;
			rz /= rMag;
			// up = forward x right
			double ux = fy * rz - fz * ry;
			double uy = fz * rx - fx * rz;
			double uz = fx * ry - fy * rx;
			// Rotation matrix with columns right, up, forward.
			return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
		}

		/// <summary>Normalised linear interpolation along the shorter arc, t clamped to 0..1.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return LerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0F)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			Quaternion r = new Quaternion(
				a.x + (b.x - a.x) * t,
				a.y + (b.y - a.y) * t,
				a.z + (b.z - a.z) * t,
				a.w + (b.w - a.w) * t);
			return Normalize(r);
		}

		/// <summary>Spherical interpolation along the shorter arc, t clamped to 0..1.</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
			double bx = b.x, by = b.y, bz = b.z, bw = b.w;
			if (dot < 0.0)
			{
				dot = -dot;
				bx = -bx;
				by = -by;
				bz = -bz;
				bw = -bw;
			}
			double wa, wb;
			if (dot < 0.9995)
			{
				double angle = Math.Acos(Math.Min(1.0, dot));
				double sin = Math.Sin(angle);
				wa = Math.Sin((1.0 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			else
			{
				wa = 1.0 - t;
				wb = t;
			}
			Quaternion r = new Quaternion(
				(float)(a.x * wa + bx * wb),
				(float)(a.y * wa + by * wb),
				(float)(a.z * wa + bz * wb),
				(float)(a.w * wa + bw * wb));
			return Normalize(r);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>Rotates point by rotation.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x = rotation.x * 2F;
			float y = rotation.y * 2F;
			float z = rotation.z * 2F;
			float xx = rotation.x * x;
			float yy = rotation.y * y;
			float zz = rotation.z * z;
			float xy = rotation.x * y;
			float xz = rotation.x * z;
			float yz = rotation.y * z;
			float wx = rotation.w * x;
			float wy = rotation.w * y;
			float wz = rotation.w * z;

			Vector3 res;
			res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
			return res;
		}

		static bool IsEqualUsingDot(float dot)
		{
			return dot > 1.0f - kEpsilon;
		}

		/// <summary>True when the rotations are (almost) the same quaternion (dot > 1 - 1e-6).</summary>
		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return IsEqualUsingDot(Dot(lhs, rhs));
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		static Quaternion FromEulerRad(Vector3 euler)
		{
			double hx = euler.x * 0.5, hy = euler.y * 0.5, hz = euler.z * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			double yxX = cy * sx;
			double yxY = sy * cx;
			double yxZ = -sy * sx;
			double yxW = cy * cx;
			return new Quaternion(
				(float)(yxX * cz + yxY * sz),
				(float)(yxY * cz - yxX * sz),
				(float)(yxW * sz + yxZ * cz),
				(float)(yxW * cz - yxZ * sz));
		}

		static Vector3 ToEulerRad(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double n = x * x + y * y + z * z + w * w;
			double s = n > 0.0 ? 2.0 / n : 0.0;
			double m00 = 1.0 - s * (y * y + z * z);
			double m01 = s * (x * y - w * z);
			double m02 = s * (x * z + w * y);
			double m10 = s * (x * y + w * z);
			double m11 = 1.0 - s * (x * x + z * z);
			double m12 = s * (y * z - w * x);
			double m22 = 1.0 - s * (x * x + y * y);
			// M = Ry * Rx * Rz: m12 = -sin(x), m02 / m22 = tan(y), m10 / m11 = tan(z).
			double sinX = -m12;
			double ex, ey, ez;
			if (sinX < 0.999999 && sinX > -0.999999)
			{
				ex = Math.Asin(sinX);
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			else if (sinX >= 0.999999)
			{
				// Looking straight down: only y - z is defined, so z is taken as 0.
				ex = Math.PI * 0.5;
				ey = Math.Atan2(m01, m00);
				ez = 0.0;
			}
			else
			{
				ex = -Math.PI * 0.5;
				ey = Math.Atan2(-m01, m00);
				ez = 0.0;
			}
			return new Vector3((float)ex, (float)ey, (float)ez);
		}

		static Vector3 MakePositive(Vector3 euler)
		{
			float negativeFlip = -0.0001f * Mathf.Rad2Deg;
			float positiveFlip = 360.0f + negativeFlip;

			if (euler.x < negativeFlip)
			{
				euler.x += 360.0f;
			}
			else if (euler.x > positiveFlip)
			{
				euler.x -= 360.0f;
			}

			if (euler.y < negativeFlip)
			{
				euler.y += 360.0f;
			}
			else if (euler.y > positiveFlip)
			{
				euler.y -= 360.0f;
			}

			if (euler.z < negativeFlip)
			{
				euler.z += 360.0f;
			}
			else if (euler.z > positiveFlip)
			{
				euler.z -= 360.0f;
			}
			return euler;
		}

		static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
		{
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			double mag = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / mag), (float)(qy / mag), (float)(qz / mag), (float)(qw / mag));
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			return Equals((Quaternion)other);
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return ToString(null, null);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
			{
				format = "F1";
			}
			return "(" + Mathf.FormatComponent(x, format, formatProvider) + ", "
				+ Mathf.FormatComponent(y, format, formatProvider) + ", "
				+ Mathf.FormatComponent(z, format, formatProvider) + ", "
				+ Mathf.FormatComponent(w, format, formatProvider) + ")";
		}
	}
}

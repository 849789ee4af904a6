// Stand-in for the Unity engine: UnityEngine.Vector4 (value type with Unity's semantics).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Vector4, this stub has no indexer, arithmetic operators, magnitude, Dot, Lerp
	/// or conversions to and from Vector2 and Vector3; it only stores, compares and prints.
	/// </summary>
	public struct Vector4 : IEquatable<Vector4>, IFormattable
	{
		public const float kEpsilon = 0.00001F;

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

		/// <summary>True when the vectors are closer than 1e-5 (Unity's approximate equality).</summary>
		public static bool operator ==(Vector4 lhs, Vector4 rhs)
		{
			float diffX = lhs.x - rhs.x;
			float diffY = lhs.y - rhs.y;
			float diffZ = lhs.z - rhs.z;
			float diffW = lhs.w - rhs.w;
			float sqrmag = diffX * diffX + diffY * diffY + diffZ * diffZ + diffW * diffW;
			return sqrmag < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector4 lhs, Vector4 rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Vector4))
			{
				return false;
			}
			return Equals((Vector4)other);
		}

		public bool Equals(Vector4 other)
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

// Stand-in for the Unity engine: UnityEngine.Bounds (value type with Unity's semantics).
using System;

namespace UnityEngine
{
	/// <summary>Axis-aligned box stored as a center and extents (half the size).</summary>
	public struct Bounds : IEquatable<Bounds>, IFormattable
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5F;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		public Vector3 size { get { return m_Extents * 2.0F; } set { m_Extents = value * 0.5F; } }

		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }

		/// <summary>Setting min keeps max where it is.</summary>
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }

		/// <summary>Setting max keeps min where it is.</summary>
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5F;
			center = min + extents;
		}

		/// <summary>Grows the box so that it includes point.</summary>
		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		/// <summary>Grows the box so that it includes bounds.</summary>
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		/// <summary>Grows the size by amount along each axis (extents by half of it).</summary>
		public void Expand(float amount)
		{
			amount *= .5f;
			extents += new Vector3(amount, amount, amount);
		}

		/// <summary>True when the boxes overlap or touch.</summary>
		public bool Intersects(Bounds bounds)
		{
			Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
			return (aMin.x <= bMax.x) && (aMax.x >= bMin.x)
				&& (aMin.y <= bMax.y) && (aMax.y >= bMin.y)
				&& (aMin.z <= bMax.z) && (aMax.z >= bMin.z);
		}

		/// <summary>The point of the box nearest to point (point itself when inside).</summary>
		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 aMin = min, aMax = max;
			return new Vector3(
				Mathf.Clamp(point.x, aMin.x, aMax.x),
				Mathf.Clamp(point.y, aMin.y, aMax.y),
				Mathf.Clamp(point.z, aMin.z, aMax.z));
		}

		public static bool operator ==(Bounds lhs, Bounds rhs)
		{
			return lhs.center == rhs.center && lhs.extents == rhs.extents;
		}

		public static bool operator !=(Bounds lhs, Bounds rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Bounds))
			{
				return false;
			}
			return Equals((Bounds)other);
		}

		public bool Equals(Bounds other)
		{
			return center.Equals(other.center) && extents.Equals(other.extents);
		}

		public override int GetHashCode()
		{
			return center.GetHashCode() ^ (extents.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return ToString(null, null);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			return "Center: " + m_Center.ToString(format, formatProvider) + ", Extents: " + m_Extents.ToString(format, formatProvider);
		}
	}
}

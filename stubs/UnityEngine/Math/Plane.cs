// Stand-in for the Unity engine: UnityEngine.Plane (value type with Unity's semantics).
using System;

namespace UnityEngine
{
	/// <summary>Plane of points p with Dot(normal, p) + distance == 0; the normal is unit length.</summary>
	public struct Plane : IFormattable
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		/// <summary>Signed distance: positive on the side the normal points to.</summary>
		public float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(m_Normal, point) + m_Distance;
		}

		/// <summary>
		/// Distance along the ray to the plane in enter. False when the ray is parallel (enter 0) or
		/// when the plane is behind the origin (enter is then the negative distance).
		/// </summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;

			if (Mathf.Approximately(vdot, 0.0f))
			{
				enter = 0.0F;
				return false;
			}

			enter = ndot / vdot;
			return enter > 0.0F;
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
			return "(normal:" + m_Normal.ToString(format, formatProvider) + ", distance:" + Mathf.FormatComponent(m_Distance, format, formatProvider) + ")";
		}
	}
}

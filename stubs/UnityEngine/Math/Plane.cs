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

		public Plane(Vector3 inNormal, float d)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = d;
		}

		public Vector3 normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		public Plane flipped { get { return new Plane(-m_Normal, -m_Distance); } }

		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public void Flip()
		{
			m_Normal = -m_Normal;
			m_Distance = -m_Distance;
		}

		public Vector3 ClosestPointOnPlane(Vector3 point)
		{
			float pointToPlaneDistance = Vector3.Dot(m_Normal, point) + m_Distance;
			return point - (m_Normal * pointToPlaneDistance);
		}

		/// <summary>Signed distance: positive on the side the normal points to.</summary>
		public float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(m_Normal, point) + m_Distance;
		}

		/// <summary>True when point is on the side the normal points to.</summary>
		public bool GetSide(Vector3 point)
		{
			return Vector3.Dot(m_Normal, point) + m_Distance > 0.0F;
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

		public string ToString(string format)
		{
			return ToString(format, null);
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

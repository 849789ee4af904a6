// Stand-in for the Unity engine: Collider and its box, sphere, capsule and mesh kinds, each a box in the
// space of its transform (the physics queries and overlap checks work on these boxes).
namespace UnityEngine
{
	public class Collider : Component
	{
		bool colliderEnabled = true;
		bool trigger;

		public Collider()
		{
			Physics.Register(this);
		}

		public bool enabled
		{
			get { return colliderEnabled; }
			set { colliderEnabled = value; }
		}

		public bool isTrigger
		{
			get { return trigger; }
			set { trigger = value; }
		}

		// The Rigidbody of this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				if (owner == null)
					return null;
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = (Rigidbody)t.gameObject.GetComponent(typeof(Rigidbody));
					if (body != null)
						return body;
				}
				return null;
			}
		}

		// The world-space axis-aligned box that encloses the collider.
		public Bounds bounds
		{
			get
			{
				Shape shape = GetShape();
				Bounds b = new Bounds();
				b.SetMinMax(shape.min, shape.max);
				return b;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		// The box in the frame of the transform: its centre and half extents, already scaled by the
		// transform's lossy scale (so in world units, along the transform's rotated axes).
		internal virtual void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			center = Vector3.zero;
			half = Abs(scale) * 0.5f;
		}

		// Whether the physics step and the queries count this collider now.
		internal bool Live
		{
			get { return !destroyed && owner != null && colliderEnabled && owner.activeInHierarchy; }
		}

		internal Shape GetShape()
		{
			Transform t = transform;
			Quaternion rotation = t.rotation;
			LocalBox(t.lossyScale, out Vector3 center, out Vector3 half);
			return new Shape(t.position + rotation * center, rotation, half);
		}

		internal override void MarkDestroyed()
		{
			base.MarkDestroyed();
			Physics.Unregister(this);
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		internal static float MaxAbs(Vector3 v)
		{
			return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));
		}
	}

	// A collider's box in the world: an oriented box (centre, rotation, half extents) and the
	// axis-aligned box that encloses it.
	internal struct Shape
	{
		public readonly Vector3 center;
		public readonly Quaternion rotation;
		public readonly Vector3 half;
		public readonly Vector3 min;
		public readonly Vector3 max;

		public Shape(Vector3 center, Quaternion rotation, Vector3 half)
		{
			this.center = center;
			this.rotation = rotation;
			this.half = half;
			Vector3 ax = Collider.Abs(rotation * Vector3.right);
			Vector3 ay = Collider.Abs(rotation * Vector3.up);
			Vector3 az = Collider.Abs(rotation * Vector3.forward);
			Vector3 extents = ax * half.x + ay * half.y + az * half.z;
			min = center - extents;
			max = center + extents;
		}

		public bool Overlaps(Shape other)
		{
			return min.x <= other.max.x && max.x >= other.min.x
				&& min.y <= other.max.y && max.y >= other.min.y
				&& min.z <= other.max.z && max.z >= other.min.z;
		}

		// Slab test of a ray (unit direction) against the oriented box grown by `grow` on every side.
		// Gives the entry distance and the world normal of the entry face; `inside` when the origin is
		// already within the box.
		public bool Intersect(Vector3 origin, Vector3 direction, float grow, out float distance, out Vector3 normal, out bool inside)
		{
			Quaternion inverse = Quaternion.Inverse(rotation);
			Vector3 o = inverse * (origin - center);
			Vector3 d = inverse * direction;
			Vector3 h = half + new Vector3(grow, grow, grow);
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			distance = 0f;
			normal = Vector3.zero;
			inside = false;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -h[i] || o[i] > h[i])
						return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i];
				float t2 = (h[i] - o[i]) / d[i];
				float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
				if (near > tMin)
				{
					tMin = near;
					axis = i;
					sign = d[i] > 0f ? -1f : 1f;
				}
				if (far < tMax)
					tMax = far;
				if (tMin > tMax)
					return false;
			}
			if (tMax < 0f)
				return false;
			if (tMin < 0f || axis < 0)
			{
				inside = true;
				return true;
			}
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = rotation * n;
			distance = tMin;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 boxCenter = Vector3.zero;
		Vector3 boxSize = Vector3.one;

		public Vector3 center
		{
			get { return boxCenter; }
			set { boxCenter = value; }
		}

		public Vector3 size
		{
			get { return boxSize; }
			set { boxSize = value; }
		}

		internal override void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			center = Vector3.Scale(boxCenter, scale);
			half = Abs(Vector3.Scale(boxSize, scale)) * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 sphereCenter = Vector3.zero;
		float sphereRadius = 0.5f;

		internal override void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			center = Vector3.Scale(sphereCenter, scale);
			float r = Mathf.Abs(sphereRadius) * MaxAbs(scale);
			half = new Vector3(r, r, r);
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 capsuleCenter = Vector3.zero;
		float capsuleRadius = 0.5f;
		float capsuleHeight = 2f;
		int capsuleDirection = 1;

		public Vector3 center
		{
			get { return capsuleCenter; }
			set { capsuleCenter = value; }
		}

		public float radius
		{
			get { return capsuleRadius; }
			set { capsuleRadius = value; }
		}

		public float height
		{
			get { return capsuleHeight; }
			set { capsuleHeight = value; }
		}

		internal override void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			center = Vector3.Scale(capsuleCenter, scale);
			int axis = Mathf.Clamp(capsuleDirection, 0, 2);
			Vector3 s = Abs(scale);
			float across = 0f;
			for (int i = 0; i < 3; i++)
				if (i != axis)
					across = Mathf.Max(across, s[i]);
			float r = Mathf.Abs(capsuleRadius) * across;
			half = new Vector3(r, r, r);
			half[axis] = Mathf.Max(r, Mathf.Abs(capsuleHeight) * 0.5f * s[axis]);
		}
	}

	// A mesh collider counts as the box of its object's mesh (the MeshFilter's mesh bounds), or a unit box.
	public class MeshCollider : Collider
	{
		internal override void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			Bounds local = new Bounds(Vector3.zero, Vector3.one);
			if (MeshBounds(out Bounds meshBounds))
				local = meshBounds;
			center = Vector3.Scale(local.center, scale);
			half = Abs(Vector3.Scale(local.extents, scale));
		}

		bool MeshBounds(out Bounds result)
		{
			result = default(Bounds);
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			if (mesh == null)
				return false;
			result = mesh.bounds;
			return true;
		}
	}
}

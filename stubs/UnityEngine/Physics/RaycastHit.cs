// Stand-in for the Unity engine: RaycastHit (what a physics query hit) and Collision (what
// OnCollisionEnter/Stay/Exit receive).
namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 hitPoint;
		Vector3 hitNormal;
		float hitDistance;
		Collider hitCollider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			hitCollider = collider;
			hitPoint = point;
			hitNormal = normal;
			hitDistance = distance;
		}

		public Vector3 point
		{
			get { return hitPoint; }
			set { hitPoint = value; }
		}

		public Vector3 normal
		{
			get { return hitNormal; }
			set { hitNormal = value; }
		}

		public float distance
		{
			get { return hitDistance; }
			set { hitDistance = value; }
		}

		public Collider collider
		{
			get { return hitCollider; }
		}

		public Rigidbody rigidbody
		{
			get { return hitCollider != null ? hitCollider.attachedRigidbody : null; }
		}

		// The transform of the Rigidbody hit, or of the collider when it has none (as in Unity).
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null)
					return body.transform;
				return hitCollider != null ? hitCollider.transform : null;
			}
		}
	}

	// What one side of a collision is told about the other side.
	public class Collision
	{
		readonly Collider otherCollider;

		internal Collision(Collider other)
		{
			otherCollider = other;
		}

		public Collider collider
		{
			get { return otherCollider; }
		}
	}
}

// Stand-in for the Unity engine: RaycastHit (what a physics query hit), Collision and ContactPoint (what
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

	public struct ContactPoint
	{
		Vector3 contactPoint;
		Vector3 contactNormal;
		Collider contactThis;
		Collider contactOther;
		float contactSeparation;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
		{
			contactPoint = point;
			contactNormal = normal;
			contactThis = thisCollider;
			contactOther = otherCollider;
			contactSeparation = separation;
		}

		public Vector3 point
		{
			get { return contactPoint; }
		}

		// Points from the other collider towards this one.
		public Vector3 normal
		{
			get { return contactNormal; }
		}

		public Collider thisCollider
		{
			get { return contactThis; }
		}

		public Collider otherCollider
		{
			get { return contactOther; }
		}

		public float separation
		{
			get { return contactSeparation; }
		}
	}

	// What one side of a collision is told about the other side.
	public class Collision
	{
		readonly Collider otherCollider;
		readonly Rigidbody otherBody;
		readonly Vector3 relative;
		readonly ContactPoint[] points;

		internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity, ContactPoint[] contacts)
		{
			otherCollider = other;
			this.otherBody = otherBody;
			relative = relativeVelocity;
			points = contacts;
		}

		public Collider collider
		{
			get { return otherCollider; }
		}

		public Rigidbody rigidbody
		{
			get { return otherBody; }
		}

		public Transform transform
		{
			get { return otherBody != null ? otherBody.transform : otherCollider.transform; }
		}

		public GameObject gameObject
		{
			get { return otherBody != null ? otherBody.gameObject : otherCollider.gameObject; }
		}

		public Vector3 relativeVelocity
		{
			get { return relative; }
		}

		public ContactPoint[] contacts
		{
			get { return points; }
		}
	}
}

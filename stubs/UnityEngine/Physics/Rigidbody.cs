// Stand-in for the Unity engine: Rigidbody (a body moved by its velocity and turned by its angular velocity
// in the physics step, slowed by its drag; forces change the velocities; with Interpolate the transform shows,
// each frame, the pose between the last two steps), ForceMode, RigidbodyInterpolation.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public class Rigidbody : Component
	{
		// Unity's default limit on the angular speed, in radians per second.
		const float MaxAngularVelocity = 7f;

		float bodyMass = 1f;
		[System.NonSerialized] Vector3 linearVelocity;
		[System.NonSerialized] Vector3 spin;
		bool kinematic;
		float linearDrag;
		float spinDrag = 0.05f;
		Vector3 massCenter;
		RigidbodyInterpolation interpolationMode;
		bool collisions = true;
		// Interpolate: the poses before and after the last step, and the pose shown this frame.
		[System.NonSerialized] bool posed;
		[System.NonSerialized] Vector3 fromPosition, toPosition, shownPosition;
		[System.NonSerialized] Quaternion fromRotation, toRotation, shownRotation;

		public Rigidbody()
		{
			Physics.Register(this);
		}

		public float mass
		{
			get { return bodyMass; }
			set { bodyMass = Mathf.Max(value, 1e-7f); }
		}

		public Vector3 velocity
		{
			get { return linearVelocity; }
			set { linearVelocity = value; }
		}

		// Radians per second about a world axis.
		public Vector3 angularVelocity
		{
			get { return spin; }
			set { spin = value; }
		}

		public bool isKinematic
		{
			get { return kinematic; }
			set { kinematic = value; }
		}

		public float drag
		{
			get { return linearDrag; }
			set { linearDrag = value; }
		}

		// In the body's local space.
		public Vector3 centerOfMass
		{
			get { return massCenter; }
			set { massCenter = value; }
		}

		public RigidbodyInterpolation interpolation
		{
			get { return interpolationMode; }
			set { interpolationMode = value; }
		}

		// Off: the body's colliders take no part in trigger and collision messages.
		public bool detectCollisions
		{
			get { return collisions; }
			set { collisions = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (kinematic)
				return;
			linearVelocity += VelocityChange(force, mode);
		}

		// The force moves the body and, off its centre of mass, turns it too.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (kinematic)
				return;
			Vector3 change = VelocityChange(force, mode);
			linearVelocity += change;
			Vector3 arm = position - transform.TransformPoint(massCenter);
			spin += Vector3.Cross(arm, change) * (bodyMass / Inertia());
		}

		Vector3 VelocityChange(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					return force * (Time.fixedDeltaTime / bodyMass);
				case ForceMode.Acceleration:
					return force * Time.fixedDeltaTime;
				case ForceMode.Impulse:
					return force / bodyMass;
				default:
					return force;
			}
		}

		// A scalar moment of inertia from the box enclosing the body's colliders (a solid box's formula).
		float Inertia()
		{
			bool any = false;
			Bounds all = new Bounds();
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (c.attachedRigidbody != this)
					continue;
				if (any)
					all.Encapsulate(c.bounds);
				else
					all = c.bounds;
				any = true;
			}
			float sizeSq = any ? all.size.sqrMagnitude : 3f;
			return bodyMass * Mathf.Max(sizeSq, 0.01f) / 12f;
		}

		internal bool Live
		{
			get { return !destroyed && owner != null && owner.activeInHierarchy; }
		}

		// Before a frame's steps: an interpolated body goes back to its physics pose, unless a script has
		// moved it since it was shown (a teleport, which becomes the physics pose). A body that stops
		// interpolating (made kinematic) stays at its physics pose.
		internal void BeginSteps()
		{
			Transform t = transform;
			if (posed && t.position == shownPosition && t.rotation == shownRotation)
			{
				t.position = toPosition;
				t.rotation = toRotation;
			}
			else if (interpolationMode == RigidbodyInterpolation.Interpolate && !kinematic)
			{
				fromPosition = toPosition = t.position;
				fromRotation = toRotation = t.rotation;
			}
			posed = interpolationMode == RigidbodyInterpolation.Interpolate && !kinematic;
		}

		// After a frame's steps: an interpolated body shows the pose at t (0..1) between the last two steps.
		internal void EndSteps(float t)
		{
			if (!posed || kinematic)
				return;
			transform.position = shownPosition = Vector3.Lerp(fromPosition, toPosition, t);
			transform.rotation = shownRotation = Quaternion.Slerp(fromRotation, toRotation, t);
		}

		// One physics step: drag, then the move by the velocities.
		internal void Step(float step)
		{
			if (kinematic)
				return;
			if (posed)
			{
				fromPosition = transform.position;
				fromRotation = transform.rotation;
			}
			linearVelocity *= Mathf.Clamp01(1f - linearDrag * step);
			spin *= Mathf.Clamp01(1f - spinDrag * step);
			if (spin.sqrMagnitude > MaxAngularVelocity * MaxAngularVelocity)
				spin = spin.normalized * MaxAngularVelocity;
			Transform t = transform;
			if (linearVelocity != Vector3.zero)
				t.position += linearVelocity * step;
			float speed = spin.magnitude;
			if (speed > 1e-6f)
			{
				Quaternion turn = Quaternion.AngleAxis(speed * step * Mathf.Rad2Deg, spin / speed);
				Vector3 pivot = t.TransformPoint(massCenter);
				t.rotation = turn * t.rotation;
				t.position += pivot - t.TransformPoint(massCenter);
			}
			if (posed)
			{
				toPosition = t.position;
				toRotation = t.rotation;
			}
		}

		internal override void MarkDestroyed()
		{
			base.MarkDestroyed();
			Physics.Unregister(this);
		}
	}
}

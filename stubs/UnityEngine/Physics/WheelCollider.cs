// Stand-in for the Unity engine: WheelCollider (the tuning fields a vehicle model reads, ground contact by a
// ray down the suspension, rpm from the body's motion) and its JointSpring.
namespace UnityEngine
{
	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}

	public class WheelCollider : Collider
	{
		Vector3 wheelCenter = Vector3.zero;
		float wheelRadius = 0.5f;
		float wheelMass = 20f;
		float suspension = 0.3f;
		JointSpring spring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		float appPointDistance;
		float dampingRate = 0.25f;
		[System.NonSerialized] float motor;
		[System.NonSerialized] float brake;
		[System.NonSerialized] float steer;
		[System.NonSerialized] float wheelRpm;
		[System.NonSerialized] float spinAngle;

		public Vector3 center
		{
			get { return wheelCenter; }
			set { wheelCenter = value; }
		}

		public float radius
		{
			get { return wheelRadius; }
			set { wheelRadius = value; }
		}

		public float mass
		{
			get { return wheelMass; }
			set { wheelMass = value; }
		}

		public float suspensionDistance
		{
			get { return suspension; }
			set { suspension = value; }
		}

		public JointSpring suspensionSpring
		{
			get { return spring; }
			set { spring = value; }
		}

		public float forceAppPointDistance
		{
			get { return appPointDistance; }
			set { appPointDistance = value; }
		}

		public float wheelDampingRate
		{
			get { return dampingRate; }
			set { dampingRate = value; }
		}

		public float motorTorque
		{
			get { return motor; }
			set { motor = value; }
		}

		public float brakeTorque
		{
			get { return brake; }
			set { brake = value; }
		}

		// Degrees about the wheel's up axis.
		public float steerAngle
		{
			get { return steer; }
			set { steer = value; }
		}

		// Revolutions per minute, from the speed of the body along the wheel's rolling direction.
		public float rpm
		{
			get { return wheelRpm; }
		}

		public bool isGrounded
		{
			get { return Live && GroundDistance(out float distance); }
		}

		// The wheel's world pose: resting on the ground when the suspension reaches it, else hanging at
		// full extension; turned by the steer angle and spun by the rpm.
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			Transform t = transform;
			Vector3 top = t.TransformPoint(wheelCenter);
			Vector3 down = -t.up;
			float travel = Mathf.Max(0f, suspension);
			if (Live && GroundDistance(out float distance))
				travel = Mathf.Clamp(distance - ScaledRadius, 0f, travel);
			pos = top + down * travel;
			quat = t.rotation * Quaternion.Euler(0f, steer, 0f) * Quaternion.Euler(spinAngle, 0f, 0f);
		}

		float ScaledRadius
		{
			get { return Mathf.Abs(wheelRadius) * Mathf.Abs(transform.lossyScale.y); }
		}

		internal override void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			center = Vector3.Scale(wheelCenter, scale);
			float r = Mathf.Abs(wheelRadius) * MaxAbs(scale);
			half = new Vector3(r, r, r);
		}

		// Distance from the wheel's centre down to the nearest solid collider not of its own body,
		// within the suspension travel plus the radius.
		bool GroundDistance(out float distance)
		{
			Transform t = transform;
			Rigidbody own = attachedRigidbody;
			float reach = Mathf.Max(0f, suspension) + ScaledRadius;
			return Physics.CastDown(t.TransformPoint(wheelCenter), -t.up, reach, this, own, out distance);
		}

		// Called by the physics step after the bodies moved.
		internal void Roll(float step)
		{
			Rigidbody body = attachedRigidbody;
			if (body == null || body.isKinematic || !Live)
			{
				wheelRpm = 0f;
				return;
			}
			Transform t = transform;
			Vector3 forward = t.rotation * Quaternion.Euler(0f, steer, 0f) * Vector3.forward;
			Vector3 at = t.TransformPoint(wheelCenter);
			float speed = Vector3.Dot(body.GetVelocityAt(at), forward);
			float r = Mathf.Max(ScaledRadius, 0.001f);
			wheelRpm = speed / (2f * Mathf.PI * r) * 60f;
			spinAngle = Mathf.Repeat(spinAngle + wheelRpm * 6f * step, 360f);
		}
	}
}

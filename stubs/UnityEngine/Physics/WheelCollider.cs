// Stand-in for the Unity engine: WheelCollider (the tuning fields a vehicle model reads) and its JointSpring.
namespace UnityEngine
{
	/// <summary>
	/// Wheel settings kept only as data: unlike Unity's WheelCollider, no suspension or tyre forces
	/// are simulated, so motor, brake and steer values move nothing, and JointSpring lacks Unity's
	/// targetPosition.
	/// </summary>
	public struct JointSpring
	{
		public float spring;
		public float damper;
	}

	public class WheelCollider : Collider
	{
		Vector3 wheelCenter = Vector3.zero;
		float wheelRadius = 0.5f;
		float wheelMass = 20f;
		float suspension = 0.3f;
		JointSpring spring = new JointSpring { spring = 35000f, damper = 4500f };
		float appPointDistance;
		float dampingRate = 0.25f;
		[System.NonSerialized] float motor;
		[System.NonSerialized] float brake;
		[System.NonSerialized] float steer;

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

		internal override void LocalBox(Vector3 scale, out Vector3 center, out Vector3 half)
		{
			center = Vector3.Scale(wheelCenter, scale);
			float r = Mathf.Abs(wheelRadius) * MaxAbs(scale);
			half = new Vector3(r, r, r);
		}
	}
}

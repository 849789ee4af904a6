// Replacement for EVP (Edy's Vehicle Physics, a third-party asset not in the repository): VehicleController, a simple vehicle model.
using System;
using UnityEngine;

namespace EVP
{
	/// <summary>
	/// Drives the car's Rigidbody from four inputs. Each physics step the signed speed along the
	/// car's forward axis is accelerated by the throttle (negative throttle reverses), slowed by the
	/// brake, the handbrake, rolling resistance and aerodynamic drag, and the heading is turned by a
	/// bicycle model (steer angle, wheelbase). The body's velocity is then set along the new heading,
	/// so the car never slides sideways; the engine moves the body by that velocity.
	///
	/// Units follow the game's car configuration files (Core/CarSimulation*Config.cs): the maximum
	/// speeds are in km/h, the brake force is a deceleration in km/h per second, the drive force is in
	/// newtons (divided by the body's mass). Every acceleration is bounded by the tire grip,
	/// tireFriction × g. The slip settings, anti-roll, downforce and the TC/ABS/ESP aids are kept as
	/// data only: the model has no tire slip to limit.
	/// </summary>
	public class VehicleController : MonoBehaviour
	{
		public enum BrakeMode
		{
			Slip,
			Ratio
		}

		const float Gravity = 9.81f;
		// A body lighter than this is taken as a car whose mass was left at Unity's default of 1 kg.
		const float MinimumMass = 500f;
		const float RollingResistance = 0.15f;
		const float DefaultWheelbase = 2.6f;

		public Wheel[] wheels = new Wheel[0];

		[Header("Handling")]
		public float tireFriction = 1.0f;
		public float antiRoll = 0.2f;
		public float maxSteerAngle = 35.0f;
		public float aeroDrag = 0.3f;
		public float aeroDownforce = 1.0f;
		public float aeroAppPointOffset = -0.5f;

		[Header("Motor")]
		public float maxSpeedForward = 120.0f;
		public float maxSpeedReverse = 20.0f;
		public float maxDriveForce = 4000.0f;
		public float maxDriveSlip = 4.0f;
		public float driveForceToMaxSlip = 1000.0f;
		public float forceCurveShape = 0.5f;

		[Header("Brakes")]
		public float maxBrakeForce = 30.0f;
		public float brakeForceToMaxSlip = 1000.0f;
		public BrakeMode brakeMode = BrakeMode.Slip;
		public float maxBrakeRatio = 0.5f;
		public float maxBrakeSlip = 2.0f;
		public BrakeMode handbrakeMode = BrakeMode.Slip;
		public float maxHandbrakeRatio = 1.0f;
		public float maxHandbrakeSlip = 10.0f;

		[Header("Driving aids")]
		public bool tcEnabled = false;
		public float tcRatio = 1.0f;
		public bool absEnabled = false;
		public float absRatio = 1.0f;
		public bool espEnabled = false;
		public float espRatio = 0.5f;

		[Header("Input")]
		public float steerInput = 0.0f;
		public float throttleInput = 0.0f;
		public float brakeInput = 0.0f;
		public float handbrakeInput = 0.0f;

		/// <summary>
		/// Per-wheel state of the last physics step, one entry per element of wheels.
		/// </summary>
		public class WheelData
		{
			public Wheel wheel;
			public bool grounded;
		}

		private WheelData[] data;
		private Rigidbody body;

		/// <summary>
		/// Signed speed along the car's forward axis in m/s (negative when reversing).
		/// </summary>
		public float speed { get; private set; }

		public WheelData[] wheelData
		{
			get { return data; }
		}

		private void Awake()
		{
			body = GetComponent<Rigidbody>();
			UpdateWheelData();
		}

		private void OnEnable()
		{
			UpdateWheelData();
		}

		private void FixedUpdate()
		{
			if (body == null)
			{
				body = GetComponent<Rigidbody>();
				if (body == null)
				{
					return;
				}
			}
			UpdateWheelData();

			float dt = Time.fixedDeltaTime;
			Vector3 forward = transform.forward;
			float v = Vector3.Dot(body.velocity, forward);
			speed = v;
			if (body.isKinematic)
			{
				UpdateWheels(0.0f, 0.0f, 0.0f, 0.0f);
				return;
			}

			float steer = Mathf.Clamp(steerInput, -1.0f, 1.0f);
			float throttle = Mathf.Clamp(throttleInput, -1.0f, 1.0f);
			float brake = Mathf.Clamp01(brakeInput);
			float handbrake = Mathf.Clamp01(handbrakeInput);
			float mass = Mathf.Max(body.mass, MinimumMass);
			float grip = Mathf.Max(0.0f, tireFriction) * Gravity;

			// Drive: full force at standstill, falling off towards the top speed as much as the
			// curve shape says (0 = flat, 1 = linear down to nothing at the top speed).
			float accel = 0.0f;
			if (HasWheel(w => w.drive))
			{
				float topSpeed = (throttle >= 0.0f ? maxSpeedForward : maxSpeedReverse) / 3.6f;
				float along = throttle >= 0.0f ? v : -v;
				if (throttle != 0.0f && along < topSpeed)
				{
					float curve = 1.0f - Mathf.Clamp01(forceCurveShape) * Mathf.Clamp01(along / Mathf.Max(topSpeed, 0.01f));
					float drive = Mathf.Min(Mathf.Max(0.0f, maxDriveForce) * Mathf.Abs(throttle) * curve / mass, grip);
					drive = Mathf.Min(drive, (topSpeed - along) / dt);
					accel = Mathf.Sign(throttle) * drive;
				}
			}

			// Resistance: brakes (bounded by grip), rolling and aerodynamic drag, always towards 0.
			float brakeDecel = 0.0f;
			if (HasWheel(w => w.brake))
			{
				brakeDecel += brake * BrakeDeceleration(brakeMode, maxBrakeRatio);
			}
			if (HasWheel(w => w.handbrake))
			{
				brakeDecel += handbrake * BrakeDeceleration(handbrakeMode, maxHandbrakeRatio);
			}
			float decel = Mathf.Min(brakeDecel, grip) + RollingResistance + Mathf.Max(0.0f, aeroDrag) * v * v / mass;

			float newSpeed = v + accel * dt;
			float slowdown = decel * dt;
			if (Mathf.Abs(newSpeed) <= slowdown)
			{
				newSpeed = 0.0f;
			}
			else
			{
				newSpeed -= Mathf.Sign(newSpeed) * slowdown;
			}

			// Steering: yaw rate = v·tan(steer angle) / wheelbase, bounded by the grip (v²/R ≤ grip).
			float steerAngle = HasWheel(w => w.steer) ? steer * maxSteerAngle : 0.0f;
			float yawRate = 0.0f;
			if (steerAngle != 0.0f && newSpeed != 0.0f)
			{
				yawRate = newSpeed * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / Wheelbase();
				float maxYawRate = grip / Mathf.Abs(newSpeed);
				yawRate = Mathf.Clamp(yawRate, -maxYawRate, maxYawRate);
			}
			if (yawRate != 0.0f)
			{
				transform.rotation = Quaternion.AngleAxis(yawRate * Mathf.Rad2Deg * dt, transform.up) * transform.rotation;
			}

			body.velocity = transform.forward * newSpeed;
			body.angularVelocity = Vector3.zero;
			speed = newSpeed;

			float driveTorque = throttle * Mathf.Max(0.0f, maxDriveForce);
			UpdateWheels(steerAngle, driveTorque, brake * maxBrakeForce, handbrake * maxBrakeForce);
		}

		/// <summary>
		/// Deceleration in m/s² of a full brake input: maxBrakeForce (km/h per second), scaled by
		/// the ratio in Ratio mode; Slip mode has no slip to limit, so it brakes fully.
		/// </summary>
		private float BrakeDeceleration(BrakeMode mode, float ratio)
		{
			float decel = Mathf.Max(0.0f, maxBrakeForce) / 3.6f;
			if (mode == BrakeMode.Ratio)
			{
				decel *= Mathf.Clamp01(ratio);
			}
			return decel;
		}

		/// <summary>
		/// Whether some wheel has the role; a car without wheels has every role, so that a bare
		/// body still drives.
		/// </summary>
		private bool HasWheel(Func<Wheel, bool> role)
		{
			if (wheels == null || wheels.Length == 0)
			{
				return true;
			}
			foreach (Wheel wheel in wheels)
			{
				if (wheel != null && role(wheel))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Distance along the car between the steering wheels and the others (front and rear
		/// extremes if all or none steer), or 2.6 m when the wheels do not tell.
		/// </summary>
		private float Wheelbase()
		{
			float steerSum = 0.0f, fixedSum = 0.0f, min = float.MaxValue, max = float.MinValue;
			int steerCount = 0, fixedCount = 0;
			if (wheels != null)
			{
				foreach (Wheel wheel in wheels)
				{
					if (wheel == null || wheel.wheelCollider == null)
					{
						continue;
					}
					float z = transform.InverseTransformPoint(wheel.wheelCollider.transform.position).z;
					min = Mathf.Min(min, z);
					max = Mathf.Max(max, z);
					if (wheel.steer)
					{
						steerSum += z;
						steerCount++;
					}
					else
					{
						fixedSum += z;
						fixedCount++;
					}
				}
			}
			float wheelbase = steerCount > 0 && fixedCount > 0 ? Mathf.Abs(steerSum / steerCount - fixedSum / fixedCount) : max - min;
			return wheelbase > 0.5f ? wheelbase : DefaultWheelbase;
		}

		private void UpdateWheelData()
		{
			int count = wheels != null ? wheels.Length : 0;
			if (data != null && data.Length == count)
			{
				for (int i = 0; i < count; i++)
				{
					data[i].wheel = wheels[i];
				}
				return;
			}
			data = new WheelData[count];
			for (int i = 0; i < count; i++)
			{
				data[i] = new WheelData { wheel = wheels[i], grounded = true };
			}
		}

		/// <summary>
		/// Records the step on the wheel colliders and the wheel data. A wheel counts as grounded
		/// while the car stands upright (its up axis within 60° of the world's): the model keeps the
		/// car on its wheels and does not probe the ground.
		/// </summary>
		private void UpdateWheels(float steerAngle, float driveTorque, float brakeTorque, float handbrakeTorque)
		{
			bool upright = transform.up.y > 0.5f;
			int driven = 0;
			for (int i = 0; i < data.Length; i++)
			{
				if (wheels[i] != null && wheels[i].drive)
				{
					driven++;
				}
			}
			for (int i = 0; i < data.Length; i++)
			{
				Wheel wheel = wheels[i];
				data[i].grounded = upright;
				if (wheel == null || wheel.wheelCollider == null)
				{
					continue;
				}
				WheelCollider collider = wheel.wheelCollider;
				float radius = collider.radius > 0.0f ? collider.radius : 0.35f;
				collider.steerAngle = wheel.steer ? steerAngle : 0.0f;
				collider.motorTorque = wheel.drive ? driveTorque * radius / driven : 0.0f;
				float torque = (wheel.brake ? brakeTorque : 0.0f) + (wheel.handbrake ? handbrakeTorque : 0.0f);
				collider.brakeTorque = torque * radius;
			}
		}
	}
}

// Replacement for EVP (Edy's Vehicle Physics, a third-party asset not in the repository): VehicleAudio, a simulated engine (rpm and gear from the car's speed) that sets the engine sound.
using System;
using UnityEngine;

namespace EVP
{
	/// <summary>
	/// Follows the VehicleController on the same object each frame with an automatic gearbox:
	/// engine rpm = idleRpm + wheel rpm × wheelsToEngineRatio / gear (+ the throttle boost), one gear
	/// up above gearUpRpm and one down below gearDownRpm. After a shift the rpm moves to its new value
	/// at gearUpRpmRate or gearDownRpmRate (rpm per second). simulatedGear is -1 while reversing,
	/// 0 at a standstill without throttle (neutral), else 1 … gears. The pitch and volume follow the
	/// rpm between the idle and maximum settings and are set on the object's AudioSource, if it has
	/// one.
	/// </summary>
	public class VehicleAudio : MonoBehaviour
	{
		[Serializable]
		public class EngineAudio
		{
			public float idleRpm = 600.0f;
			public float idlePitch = 0.6f;
			public float idleVolume = 0.3f;
			public float maxRpm = 6000.0f;
			public float maxPitch = 2.0f;
			public float maxVolume = 0.7f;
			public float throttleRpmBoost = 500.0f;
			public float throttleVolumeBoost = 0.2f;
			public float wheelsToEngineRatio = 19.0f;
			public int gears = 5;
			public float gearDownRpm = 2000.0f;
			public float gearUpRpm = 5000.0f;
			public float gearUpRpmRate = 4000.0f;
			public float gearDownRpmRate = 6000.0f;
			public float volumeChangeRateUp = 1.0f;
			public float volumeChangeRateDown = 0.5f;
		}

		const float StandstillSpeed = 0.1f;
		const float DefaultWheelRadius = 0.35f;

		public EngineAudio engine = new EngineAudio();

		private VehicleController vehicle;
		private AudioSource source;
		private float volume;
		private float shiftRate;

		public float simulatedEngineRpm { get; private set; }

		public int simulatedGear { get; private set; }

		private void Awake()
		{
			vehicle = GetComponent<VehicleController>();
			simulatedEngineRpm = engine.idleRpm;
			volume = engine.idleVolume;
		}

		private void Update()
		{
			if (vehicle == null)
			{
				vehicle = GetComponent<VehicleController>();
				if (vehicle == null)
				{
					return;
				}
			}
			float dt = Time.deltaTime;
			float v = vehicle.speed;
			float throttle = Mathf.Clamp01(Mathf.Abs(vehicle.throttleInput));
			bool stopped = Mathf.Abs(v) < StandstillSpeed;

			int gear;
			if (v <= -StandstillSpeed || (stopped && vehicle.throttleInput < 0.0f))
			{
				gear = -1;
			}
			else if (stopped && vehicle.throttleInput == 0.0f)
			{
				gear = 0;
			}
			else
			{
				gear = Mathf.Clamp(simulatedGear, 1, Mathf.Max(1, engine.gears));
				float rpm = GearRpm(v, gear);
				if (rpm > engine.gearUpRpm && gear < engine.gears)
				{
					gear++;
					shiftRate = engine.gearUpRpmRate;
				}
				else if (rpm < engine.gearDownRpm && gear > 1)
				{
					gear--;
					shiftRate = engine.gearDownRpmRate;
				}
			}
			simulatedGear = gear;

			float target = Mathf.Clamp(GearRpm(v, gear) + engine.throttleRpmBoost * throttle, engine.idleRpm, engine.maxRpm);
			if (shiftRate > 0.0f)
			{
				simulatedEngineRpm = Mathf.MoveTowards(simulatedEngineRpm, target, shiftRate * dt);
				if (simulatedEngineRpm == target)
				{
					shiftRate = 0.0f;
				}
			}
			else
			{
				simulatedEngineRpm = target;
			}

			float load = Mathf.InverseLerp(engine.idleRpm, engine.maxRpm, simulatedEngineRpm);
			float targetVolume = Mathf.Lerp(engine.idleVolume, engine.maxVolume, load) + engine.throttleVolumeBoost * throttle;
			float rate = targetVolume > volume ? engine.volumeChangeRateUp : engine.volumeChangeRateDown;
			volume = Mathf.MoveTowards(volume, targetVolume, rate * dt);
			if (source == null)
			{
				source = GetComponent<AudioSource>();
			}
			if (source != null)
			{
				source.pitch = Mathf.Lerp(engine.idlePitch, engine.maxPitch, load);
				source.volume = volume;
			}
		}

		/// <summary>
		/// Engine rpm without the throttle boost: reverse turns the engine as first gear does, and
		/// neutral idles.
		/// </summary>
		private float GearRpm(float v, int gear)
		{
			if (gear == 0)
			{
				return engine.idleRpm;
			}
			float wheelRpm = Mathf.Abs(v) / (2.0f * Mathf.PI * WheelRadius()) * 60.0f;
			return engine.idleRpm + wheelRpm * engine.wheelsToEngineRatio / Mathf.Max(1, gear);
		}

		private float WheelRadius()
		{
			if (vehicle.wheels != null)
			{
				foreach (Wheel wheel in vehicle.wheels)
				{
					if (wheel != null && wheel.wheelCollider != null && wheel.wheelCollider.radius > 0.0f)
					{
						return wheel.wheelCollider.radius;
					}
				}
			}
			return DefaultWheelRadius;
		}
	}
}

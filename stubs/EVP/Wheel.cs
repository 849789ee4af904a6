// Replacement for EVP (Edy's Vehicle Physics, a third-party asset not in the repository): Wheel, one wheel of a VehicleController and its roles.
using System;
using UnityEngine;

namespace EVP
{
	/// <summary>
	/// A wheel of the car: its WheelCollider (matched by name, e.g. WheelFL, in the car
	/// configuration) and whether it steers, drives, brakes and takes the handbrake.
	/// </summary>
	[Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;
		public bool steer = false;
		public bool drive = false;
		public bool brake = true;
		public bool handbrake = false;
	}
}

/*
 * Binds one wheel to a set of text fields and toggles. Init copies its WheelCollider mass,
 * damping, suspension and force point values and its steer, drive, brake and handbrake flags into
 * the UI, and Apply writes them back. Each numeric property parses its field on every read.
 * Unparsable text makes the getter put a fixed default back in the field and return it, so Apply
 * then writes that default. Apply needs the wheel stored by Init.
 */
using EVP;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.TrafficSimulator
{
	public class CarConfiguratorWheelConfig:MonoBehaviour
	{
		public InputField massInput;
		public InputField dampingRateInput;
		public InputField suspensionDistanceInput;
		public InputField forceAppPointDistanceInput;
		public InputField suspensionSpringInput;
		public InputField suspensionDamperInput;

		public Toggle steerToggle;
		public Toggle driveToggle;
		public Toggle brakeToggle;
		public Toggle handbrakeToggle;

		private Wheel wheel;

		public void Init(Wheel wheel)
		{
			this.wheel = wheel;
			Mass = wheel.wheelCollider.mass;
			DampingRate = wheel.wheelCollider.wheelDampingRate;
			SuspensionDistance = wheel.wheelCollider.suspensionDistance;
			ForceAppPointDistance = wheel.wheelCollider.forceAppPointDistance;
			SuspensionSpring = wheel.wheelCollider.suspensionSpring.spring;
			SuspensionDamper = wheel.wheelCollider.suspensionSpring.damper;
			Steer = wheel.steer;
			Drive = wheel.drive;
			Brake = wheel.brake;
			HandBrake = wheel.handbrake;
		}

		public void Apply()
		{
			wheel.wheelCollider.mass = Mass;
			wheel.wheelCollider.wheelDampingRate = DampingRate;
			wheel.wheelCollider.suspensionDistance = SuspensionDistance;
			wheel.wheelCollider.forceAppPointDistance = ForceAppPointDistance;

			// suspensionSpring is a JointSpring struct, so it is copied, edited and assigned back;
			// editing the copy alone would not reach the collider.
			var jointSpring = wheel.wheelCollider.suspensionSpring;
			jointSpring.spring = SuspensionSpring;
			jointSpring.damper = SuspensionDamper;

			wheel.wheelCollider.suspensionSpring = jointSpring;

			wheel.steer = Steer;
			wheel.drive = Drive;
			wheel.brake = Brake;
			wheel.handbrake = HandBrake;
		}

		#region Getters and Setters

		/// <summary>
		/// The flag properties pass straight through to their toggles and keep no state of their
		/// own.
		/// </summary>
		public bool Steer
		{
			get {
				return steerToggle.isOn;
			}
			set {
				steerToggle.isOn = value;
			}
		}

		public bool Drive
		{
			get {
				return driveToggle.isOn;
			}
			set {
				driveToggle.isOn = value;
			}
		}

		public bool Brake
		{
			get {
				return brakeToggle.isOn;
			}
			set {
				brakeToggle.isOn = value;
			}
		}

		public bool HandBrake
		{
			get {
				return handbrakeToggle.isOn;
			}
			set {
				handbrakeToggle.isOn = value;
			}
		}

		public float Mass
		{
			get
			{
				// Bad text, such as an empty field, becomes 20 both in the field and in the value
				// returned.
				try
				{
					return float.Parse(massInput.text);
				}
				catch (Exception)
				{
					massInput.text = "20";
					return 20;
				}
			}
			set {
				// The setters format the float with the current culture, the same culture
				// float.Parse uses when the getter reads it back.
				massInput.text = value + string.Empty;
			}
		}

		public float DampingRate
		{
			get
			{
				try
				{
					return float.Parse(dampingRateInput.text);
				}
				catch (Exception)
				{
					dampingRateInput.text = "0.1";
					return 0.1f;
				}
			}
			set {
				dampingRateInput.text = value + string.Empty;
			}
		}

		public float SuspensionDistance
		{
			get
			{
				try
				{
					return float.Parse(suspensionDistanceInput.text);
				}
				catch (Exception)
				{
					suspensionDistanceInput.text = "0.1";
					return 0.1f;
				}
			}
			set {
				suspensionDistanceInput.text = value + string.Empty;
			}
		}

		public float ForceAppPointDistance
		{
			get
			{
				try
				{
					return float.Parse(forceAppPointDistanceInput.text);
				}
				catch (Exception)
				{
					forceAppPointDistanceInput.text = "0";
					return 0;
				}
			}
			set {
				forceAppPointDistanceInput.text = value + string.Empty;
			}
		}

		public float SuspensionSpring
		{
			get
			{
				try
				{
					return float.Parse(suspensionSpringInput.text);
				}
				catch(Exception)
				{
					// Spring and damper both fall back to 1000, while the distances and damping
					// rate fall back to 0.1 or 0.
					suspensionSpringInput.text = "1000";
					return 1000;
				}
			}
			set {
				suspensionSpringInput.text = value + string.Empty;
			}
		}

		public float SuspensionDamper
		{
			get
			{
				try
				{
					return float.Parse(suspensionDamperInput.text);
				}
				catch(Exception)
				{
					suspensionDamperInput.text = "1000";
					return 1000;
				}
			}
			set {
				suspensionDamperInput.text = value + string.Empty;
			}
		}

		#endregion
	}
}

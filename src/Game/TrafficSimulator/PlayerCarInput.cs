using UnityEngine;

namespace Game.TrafficSimulator
{
	/// <summary>
	/// This script controls the steer rotation.
	/// </summary>
	[System.Obsolete]
	internal class PlayerCarInput : MonoBehaviour
	{

		//Input variables
		[SerializeField] private float steerRotation;

		[SerializeField] private string steerAxis = "Horizontal";

		[SerializeField] private bool active = true;

		//Config variables
		/// <summary>
		/// Manages the maximum steer angle.
		/// </summary>
		[SerializeField] private float steerAngleRange = 1080f;
		/// <summary>
		/// Manages how fast the vehicle steers.
		/// </summary>
		[SerializeField] private float steerSpeed = 360f;
		/// <summary>
		/// Manages how fast the vehicle steers back to the center position when not turning.
		/// </summary>
		[SerializeField] private float backSpeed = 720f;

		#region Getters and Setters

		public string SteerAxis
		{
			get {
				return steerAxis;
			}
			set {
				 steerAxis = value;
			}
		}

		public float SteerSpeed
		{
			get {
				return steerSpeed;
			}
			set {
				steerSpeed = value;
			}
		}

		public float BackSpeed
		{
			get {
				return backSpeed;
			}
			set {
				backSpeed = value;
			}
		}

		public bool Active
		{
			get {
				return active;
			}
			set
			{
				active = value;
				if (!active)
				{
					// Releasing control recentres at once, so SteerInput reads zero while
					// inactive.
					steerRotation = 0;
				}
			}
		}

		public float SteerAngleRange
		{
			get {
				return steerAngleRange;
			}
			set
			{
				steerAngleRange = value;
			}
		}

		public float SteerInput
		{
			get
			{
				// Normalised to -1..1: with the default range of 1080, a rotation of 540 gives 1
				// and -270 gives -0.5. A range of zero divides by zero.
				return steerRotation / (steerAngleRange / 2);
			}
		}

		#endregion

		private void FixedUpdate()
		{
			if (Active)
			{
				UpdateSteerInput();
			}			
		}

		/// <summary>
		/// Calculates and update steer rotation.
		/// </summary>
		private void UpdateSteerInput()
		{
			// Any axis value above zero counts as full right and below zero as full left; only the
			// sign is used, not the magnitude.
			float steerInput = Mathf.Clamp(Input.GetAxis(steerAxis),-1,1);

			//1. Check if the player is turning the vehicle right
			if (steerInput>0)
			{
				//1.1 If the rotation is negative (turning left), first return to the center position
				if (steerRotation<0)
				{
					// When reversing direction both the return speed and the steer speed apply
					// this step, so the wheel crosses centre faster than it turns away from it.
					steerRotation += backSpeed * Time.deltaTime;
				}
				//1.2 Rotate to the right
				steerRotation += steerSpeed * Time.deltaTime;
				//1.3 Clamp the value until the rotation limit
				if (steerRotation>MaxSteerAngle)
				{
					// Half the range on each side: the default 1080 allows 540 to the right.
					steerRotation = MaxSteerAngle;
				}
			}
			//2. Check if the player is turning the vehicle left
			else if (steerInput<0)
			{
				//2.1 If the steer rotation is positive (turning right), first return to the center position
				if (steerRotation>0)
				{
					steerRotation -= backSpeed * Time.deltaTime;
				}
				//2.2 Rotate to the left
				steerRotation -= steerSpeed * Time.deltaTime;
				//2.3 Clamp the value until the rotation limit
				if (steerRotation<MinSteerAngle)
				{
					steerRotation = MinSteerAngle;
				}
			}
			//3. If the player is not turning the vehicle
			else
			{
				//3.1 If the steer rotation is positive (turning right), return to center position
				if (steerRotation>0)
				{
					// Clamped at zero below so that a large step does not overshoot past centre
					// into the other direction.
					steerRotation -= backSpeed * Time.deltaTime;
					if (steerRotation<0)
					{
						steerRotation = 0;
					}
				}
				//3.2 If the rotation is negative (turning left), return to the center position
				else if (steerRotation<0)
				{
					steerRotation += backSpeed * Time.deltaTime;
					if (steerRotation>0)
					{
						steerRotation = 0;
					}
				}
				//3.2 If the rotation is zero, do nothing (already in the center position)
			}		

		}
		
		#region Getters and Setters

		/// <summary>
		/// The maximum steer rotation (turning right).
		/// </summary>
		private float MaxSteerAngle {
			get {
				return steerAngleRange / 2f;		
			}
		}

		/// <summary>
		/// The minimum steer rotation (turning left).
		/// </summary>
		private float MinSteerAngle {
			get {
				return - steerAngleRange / 2f;
			}
		}

		#endregion

	}
}

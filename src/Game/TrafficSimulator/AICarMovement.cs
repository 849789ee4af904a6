/*
 * Controls a car's speed, which is stored on the AICarProxy passed to Init. The AlignTargetSpeed
 * methods only set targetSpeed and an acceleration, and UpdateMovement then applies that
 * acceleration over Time.deltaTime to the proxy's speed, clamping at the target.
 * UpdateMovement(DetectedCar) chooses the alignment from the gap to the car ahead and any locked
 * edge ahead. UpdatePathApproachSpeed sets tempMaxSpeed, which AlignTargetSpeedToMaxSpeed uses in
 * place of maxSpeed. Panic braking overrides all of this with a fixed deceleration to zero until
 * its Invoke timers clear it.
 */
using Game.Core;
using Game.Traffic;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class AICarMovement : MonoBehaviour
	{
		/// <summary>
		/// 1/3.6, so 50 km/h becomes about 13.89 m/s.
		/// </summary>
		public const float KmhToMs = 0.2777778f;
		/// <summary>
		/// Used as the acceleration when time or distance is zero, so a single UpdateMovement step
		/// overshoots and its clamp lands exactly on targetSpeed.
		/// </summary>
		public const float MaxValue = float.MaxValue;
		public const float MinValue = float.MinValue;

		public float acceleration;
		public float maxAcceleration = 5;
		public float maxBreaking = -5;
		public float maxSpeed = 5;
		/// <summary>
		/// Negative means no temporary cap; UpdatePathApproachSpeed writes it and Reset clears it.
		/// </summary>
		public float tempMaxSpeed = -1;
		public float targetSpeed = 5;
		/// <summary>
		/// Fraction added to maxSpeed by AlignTargetSpeedToMaxSpeed; Init and Reset draw it from
		/// -0.2 to 0.2, e.g. 0.1 gives 13.89 × 1.1 ≈ 15.28 m/s.
		/// </summary>
		public float speedFactor = 1f;

		private float safeTimeWindow = 2.0f; // seconds of distance safety
		private bool panicBreaking = false; // Immediate Stop
		/// <summary>
		/// Stays set until lockTime passes, so no new panic stop can start before then.
		/// </summary>
		private bool panicBreakingLocked = false; // To avoid multiple consecutive triggering
		private float panicBreakingAccel = -10;

		private AICarProxy carProxy;

		public void Init(AICarProxy carProxy)
		{
			this.carProxy = carProxy;

			acceleration = 0;
            maxAcceleration = 3;
			maxBreaking = -5;
            maxSpeed = 50 * KmhToMs;
			targetSpeed = maxSpeed;
			speedFactor = Random.Range(-0.2f, 0.2f);
		}

		public void SetInstantSpeed(float instantSpeed)
		{
			if (maxSpeed < instantSpeed) maxSpeed = instantSpeed;
			acceleration = 0;
			targetSpeed = instantSpeed;
			carProxy.Speed = instantSpeed;
			panicBreaking = false;
			panicBreakingLocked = false;
		}

		/// <summary>
		/// CancelInvoke drops any pending StopPanicBreaking and UnlockPanicBreaking calls, which is
		/// why both flags are cleared directly here.
		/// </summary>
		public void Reset()
		{
			CancelInvoke();

			acceleration = 0;
            maxAcceleration = 3;
            maxBreaking = -5;
            maxSpeed = 50*KmhToMs;
			targetSpeed = maxSpeed;
			tempMaxSpeed = -1;
			speedFactor = Random.Range(-0.2f, 0.2f);
			panicBreaking = false;
			panicBreakingLocked = false;
		}

		public bool PanicBreaking {
			get { return panicBreaking; }
		}

		public void AlignTargetSpeedToMaxSpeed()
		{
			if (tempMaxSpeed >= 0)
			{
				AlignTargetSpeed(tempMaxSpeed);
			}
			else
			{
				AlignTargetSpeed(maxSpeed + speedFactor * maxSpeed);
			}
		}

		/// <summary>
		/// Only the sign follows the speed gap; the size is always maxAcceleration or maxBreaking,
		/// and UpdateMovement's clamp stops the change at the target.
		/// </summary>
		public void AlignTargetSpeed(float targetSpeed)
		{
			this.targetSpeed = targetSpeed;
			if (carProxy.Speed < targetSpeed)
			{
				acceleration = maxAcceleration;
			}
			else if (carProxy.Speed > targetSpeed)
			{
				acceleration = maxBreaking;
			}
			else
			{
				acceleration = 0;
			}
		}

		public void AlignTargetSpeedInTime(float targetSpeed, float time)
		{
			this.targetSpeed = targetSpeed;
			var deltaSpeed = targetSpeed - carProxy.Speed;

			if (time <= 0.0f)
			{
				if (deltaSpeed > 0)
				{
					acceleration = MaxValue;
				}
				else if (deltaSpeed < 0)
				{
					acceleration = MinValue;
				}
				return;
			}

			// Example: from 10 to 4 m/s in 2 s gives -3 m/s².
			acceleration = deltaSpeed / time;
		}

		public void AlignTargetSpeedAtDistance(float targetSpeed, float distance)
		{
			this.targetSpeed = targetSpeed;
			var deltaSpeed = targetSpeed - carProxy.Speed;

			if (deltaSpeed == 0)
			{
				acceleration = 0;
			}

			if (distance <= 0)
			{
				if (deltaSpeed > 0)
				{
					acceleration = MaxValue;
				}
				else if (deltaSpeed < 0)
				{
					acceleration = MinValue;
				}
				return;
			}

			// Example: speed 10, target 0 and distance 20 give time 4 and acceleration -2.5, which
			// stops exactly at 20 m. With equal speeds the time is infinite and the acceleration
			// still comes out 0.
			var time = 2*distance/Mathf.Abs(deltaSpeed);
			acceleration = deltaSpeed / time;
		}

		public bool IsLockedEdgeAhead(out float distanceToLockedEdge)
		{
			// At 10 m/s this looks 25 m ahead; below 1.2 m/s the 3 m floor applies. The found edge
			// itself is discarded.
			var distance = carProxy.Speed * 2.5f; // Check 2.5 seconds ahead
			if (distance <= 3.0f)
			{
				distance = 3.0f;
			}

			Edge edge;
			return carProxy.IsLockedEdgeAhead(distance, out edge, out distanceToLockedEdge);
		}

		public void UpdateMovement()
		{
			var targetAcceleration = acceleration;
			var targetSpeed = this.targetSpeed;

			if (panicBreaking)
			{
				targetAcceleration = panicBreakingAccel;
				targetSpeed = 0;
			}

			var nextSpeed = carProxy.Speed;
			var deltaSpeed = targetAcceleration * Time.deltaTime;
			nextSpeed += deltaSpeed;

			// The clamp checks only the side the step moves toward, so if the acceleration points
			// away from the target, the speed snaps to the target in one step: speed 10, target 5
			// and acceleration +3 give 5.
			if (deltaSpeed > 0)
			{
				if (nextSpeed > targetSpeed) nextSpeed = targetSpeed;
			}
			else if (deltaSpeed < 0)
			{
				if (nextSpeed < targetSpeed) nextSpeed = targetSpeed;
			}
			carProxy.Speed = nextSpeed;
		}

		public void UpdateMovement(DetectedCar collidingCar)
		{
			// At 10 m/s the safe gap is 20 m. Within 1 m the car halts at once; inside the safe
			// gap it aims for 0.5 m/s over half the gap, or for 0 at a nearer locked edge.
			var safeDistance = carProxy.Speed * safeTimeWindow;

			if (collidingCar.distance <= 1.0f)
			{
				carProxy.Speed = 0;
				targetSpeed = 0;
				acceleration = 0;
				return;
			}
			else if (collidingCar.distance < safeDistance)
			{
				// Adjust speed to nearest car

				float followCarSpeed = 0.5f;
				if (collidingCar.distance <= 1.0f) followCarSpeed = 0.1f;

				if (IsLockedEdgeAhead(out var distanceToLockedEdge))
				{
					if (distanceToLockedEdge < collidingCar.distance)
					{
						AlignTargetSpeedAtDistance(0, distanceToLockedEdge);
					}
					else
					{
						AlignTargetSpeedAtDistance(followCarSpeed, collidingCar.distance * 0.5f);
					}
				}
				else
				{
					AlignTargetSpeedAtDistance(followCarSpeed, collidingCar.distance * 0.5f);
				}
			}
			else
			{
				if (IsLockedEdgeAhead(out var distanceToLockedEdge))
				{
					AlignTargetSpeedAtDistance(0, distanceToLockedEdge);
				}
				else
				{
					AlignTargetSpeedToMaxSpeed();
				}
			}

			UpdateMovement();
		}

		public void UpdatePathApproachSpeed()
		{
			if (carProxy.Edge == null) return;
			if (carProxy.Path == null) return;
			// Braking must be negative because accel below is -maxBreaking and divides decelTime.
			if (maxBreaking >= 0) return;

			var visitedEdges = new System.Collections.Generic.HashSet<Edge>();
			var currentRemainingDistance = carProxy.CurrentEdgeRemainingDistance;
			var edgeMaxDesiredSpeed = -1.0f;

			if (carProxy.Edge.ApproachSpeed >= 0)
			{
				// Example: length 100 and ApproachSpeedResetTime 0.3 keep the current edge's
				// approach speed as the cap for its first 30 m.
				var edgeResetDistance = (carProxy.Edge.Length * carProxy.Edge.ApproachSpeedResetTime);
				var edgeTransitedDistance = carProxy.Edge.Length - carProxy.CurrentEdgeRemainingDistance;

				if (edgeTransitedDistance < edgeResetDistance)
				{
					// Compensate deceleration soon
					edgeMaxDesiredSpeed = carProxy.Edge.ApproachSpeed*AICarMovement.KmhToMs;
				}
			}

			for (int i = 0; i < carProxy.Path.Count; i++)
			{
				var edge = carProxy.Path[i];
				// A repeated edge ends the walk with the cap found so far, so a looping path still
				// terminates.
				if (visitedEdges.Contains(edge))
				{
					tempMaxSpeed = edgeMaxDesiredSpeed;
					return;
				}

				visitedEdges.Add(edge);

				if (edge != carProxy.Edge)
				{
					// Check distance to approach slow edge
					if (edge.ApproachSpeed >= 0)
					{
						var edgeSpeed = edge.ApproachSpeed*AICarMovement.KmhToMs; // m/s

						if (carProxy.Speed > edgeSpeed)
						{
							// Check if we can reduce speed to be in this edge with the desired max speed

							// equations to find distance and final velocity applying some braking during time are
							//
							// distance = carProxy.Speed * decelTime - accel * decelTime * decelTime / 2
							// edgeSpeed = carProxy.Speed - accel * decelTime

							var accel = -maxBreaking;
							var decelTime = (carProxy.Speed - edgeSpeed) / accel;
							var decelerationDistance = carProxy.Speed * decelTime - 0.5f * accel * decelTime * decelTime;

							// A cap is made only when braking from the current speed would overrun
							// the start of that edge. Solving d = edgeSpeed·t + accel·t²/2 gives
							// the highest speed from which full braking reaches edgeSpeed exactly
							// there, e.g. edgeSpeed 5, accel 5 and d 10 give t ≈ 1.236 and a cap
							// of about 11.18.
							if (decelerationDistance > currentRemainingDistance)
							{
								decelerationDistance = currentRemainingDistance;

								// Not enough distance: solve the 2nd degree equation on decelTime
								// for the remaining distance

								// discriminante: b² − 4ac

								var a = accel;
								var b = 2*edgeSpeed;
								var c = -2*decelerationDistance;

								var discriminante = b * b - 4 * a * c;

								var kk = Mathf.Sqrt(discriminante);

								var decelTime1 = (-b + kk) / (2 * a);
								var decelTime2 = (-b - kk) / (2 * a);
								decelTime = decelTime1 > decelTime2 ? decelTime1 : decelTime2;

								var targetSpeed = edgeSpeed + accel * decelTime;

								// The lowest cap over all later edges wins.
								if (edgeMaxDesiredSpeed == -1 || targetSpeed < edgeMaxDesiredSpeed)
								{
									edgeMaxDesiredSpeed = targetSpeed;
								}
							}
						}
					}

					// Edges equal to the current one add no length, since its remaining distance
					// was already counted at the start.
					currentRemainingDistance += edge.Length;
				}
			}

			tempMaxSpeed = edgeMaxDesiredSpeed;
		}

		/// <summary>
		/// Invoke finds the handlers by these names, so they must match the method names. A
		/// lockTime shorter than time still blocks re-entry while panicBreaking is set.
		/// </summary>
		public bool DoPanicBreaking(float time, float lockTime)
		{
			if (panicBreaking) return false;
			if (panicBreakingLocked) return false;

			panicBreaking = true;
			panicBreakingLocked = true;

			Invoke("StopPanicBreaking", time);
			Invoke("UnlockPanicBreaking", lockTime);

			return true;
		}

		private void StopPanicBreaking()
		{
			panicBreaking = false;
		}

		private void UnlockPanicBreaking()
		{
			panicBreakingLocked = false;
		}

		private void Awake()
		{
		}

		private void Update()
		{
		}
	}
}

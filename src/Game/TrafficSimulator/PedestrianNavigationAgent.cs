/*
 * Moves a pedestrian with either a Unity NavMeshAgent or a SimpleNavAgent. Init adds both as
 * components and enables only the one chosen by useNavMesh. WalkTo and RunTo set speed and
 * destination on the enabled agent. Each frame, Update checks arrival against destinationRadius
 * and stops the pedestrian through Pedestrian.StopMovement, and it measures actual speed to report
 * a stuck pedestrian. Results reach the pedestrian's GameObject as the OnWarped,
 * OnMovementFinished and OnMovementStuck messages. Commands are ignored until Activate.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Game.TrafficSimulator
{
	public class PedestrianNavigationAgent : MonoBehaviour
	{
		/// <summary>
		/// Default arrival tolerance in world units, used by the one-argument WalkTo and RunTo and
		/// set by Init.
		/// </summary>
		public static float MinDestinationRadius = 0.2f;

		public float walkSpeed = 1f;
		public float runSpeed = 4.5f;

		private Pedestrian pedestrian;
		private bool activated;
		/// <summary>
		/// True from a WalkTo or RunTo until the next stop or warp; it gates both the arrival check
		/// and the stuck check.
		/// </summary>
		private bool moving;
		private float destinationRadius;
		private NavMeshAgent navMeshAgent;
		private SimpleNavAgent simpleNavAgent;
		private bool useNavMesh;
		private Vector3 lastPosition;
		private float currentSpeed;
		private float stuckCounter;
		private bool frozen;

		public float CurrentSpeed
		{
			get 
			{
				return currentSpeed;
			}
		}

		public bool Moving
		{
			get 
			{
				return moving;
			}
		}

		public bool Frozen
		{
			get 
			{
				return frozen;
			}
			set
			{
				if (frozen != value) 
				{
					frozen = value;
					// Pausing keeps the enabled agent's path, so unfreezing resumes the same
					// route; Update skips all checks while frozen.
					if (frozen) 
					{
						if (useNavMesh) 
						{
							navMeshAgent.Stop();
						} 
						else 
						{
							simpleNavAgent.Stop();
						}
					} 
					else 
					{
						if (useNavMesh)
						{
							navMeshAgent.Resume();
						} 
						else
						{
							simpleNavAgent.Resume();
						}
					}
				}
			}
		}

		public bool UseNavMesh
		{
			get 
			{
				return useNavMesh;
			}
			set 
			{
				if (useNavMesh != value) 
				{
					// Clears any path on the current agent before it is disabled, so the newly
					// enabled agent starts with no destination.
					StopMovement();
					useNavMesh = value;
					navMeshAgent.enabled = useNavMesh;
					simpleNavAgent.enabled = !useNavMesh;
				}
			}
		}

		public void Init(Pedestrian pedestrian, bool useNavMesh)
		{
			this.pedestrian = pedestrian;
			moving = false;
			destinationRadius = MinDestinationRadius;
			CreateNavMeshAgent();
			CreateSimpleNavAgent();
			// Both agents exist after Init, so a later switch through UseNavMesh only toggles
			// which one is enabled.
			this.useNavMesh = useNavMesh;
			navMeshAgent.enabled = useNavMesh;
			simpleNavAgent.enabled = !useNavMesh;
		}

		public void Activate()
		{
			activated = true;
		}

		public void Deactivate()
		{
			StopMovement();
			activated = false;
		}

		public void WarpTo(Vector3 destination)
		{
			if (!activated)
				return;

			if (useNavMesh) 
			{
				// Stops and clears the path before moving, so no destination survives the warp.
				navMeshAgent.Stop();
				navMeshAgent.ResetPath();
				navMeshAgent.Warp(destination);
			} 
			else 
			{
				simpleNavAgent.Warp(destination);
			}
			moving = false;
			pedestrian.gameObject.SendMessage("OnWarped", SendMessageOptions.DontRequireReceiver);
		}

		public void WalkTo(Vector3 destination)
		{
			WalkTo(destination, MinDestinationRadius);
		}

		public void WalkTo(Vector3 destination, float destinationRadius)
		{
			if (!activated)
				return;
			
			this.destinationRadius = destinationRadius;
			if (useNavMesh) 
			{
				navMeshAgent.speed = walkSpeed;
				navMeshAgent.destination = destination;
			} 
			else 
			{
				simpleNavAgent.speed = walkSpeed;
				simpleNavAgent.Destination = destination;
			}
			moving = true;
		}

		public void RunTo(Vector3 destination)
		{
			RunTo(destination, MinDestinationRadius);
		}

		public void RunTo(Vector3 destination, float destinationRadius)
		{
			if (!activated)
				return;
			
			this.destinationRadius = destinationRadius;
			if (useNavMesh)
			{
				navMeshAgent.speed = runSpeed;
				navMeshAgent.destination = destination;
			} 
			else 
			{
				simpleNavAgent.speed = runSpeed;
				simpleNavAgent.Destination = destination;
			}
			moving = true;
		}

		public void StopMovement()
		{
			if (!activated)
				return;
			
			if (useNavMesh) 
			{
				navMeshAgent.Stop();
				navMeshAgent.ResetPath();
			} 
			else 
			{
				simpleNavAgent.ResetPath();
			}
			moving = false;
		}

		private void CreateNavMeshAgent()
		{
			navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
			navMeshAgent.radius = 0.3f;
			navMeshAgent.speed = 1f;
			navMeshAgent.acceleration = 8.0f;
			navMeshAgent.angularSpeed = 360f;
			// With a stopping distance of 0, arrival is decided by destinationRadius in Update.
			navMeshAgent.stoppingDistance = 0f;
			navMeshAgent.autoTraverseOffMeshLink = true;
			navMeshAgent.autoBraking = true;
			navMeshAgent.autoRepath = false;
			navMeshAgent.height = 1.7f;
			navMeshAgent.baseOffset = 0f;
			navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.GoodQualityObstacleAvoidance;
			navMeshAgent.avoidancePriority = 50;
		}

		private void CreateSimpleNavAgent()
		{
			simpleNavAgent = gameObject.AddComponent<SimpleNavAgent>();
			simpleNavAgent.speed = 1f;
		}

		private void Update()
		{
			if (activated && !frozen) 
			{
				bool hasPath = false;
				float remainingDistance = 0f;
				if (useNavMesh) 
				{
					hasPath = navMeshAgent.hasPath;
					remainingDistance = navMeshAgent.remainingDistance;
				} 
				else 
				{
					// For the simple agent, IsMoving takes the place of having a path.
					hasPath = simpleNavAgent.IsMoving;
					remainingDistance = simpleNavAgent.RemainingDistance;
				}

				// Zastavit pohyb, pokud nejaky byl a navigacni agent dosahl cile
				if (moving && hasPath && remainingDistance < destinationRadius) 
				{
					// Pedestrian.StopMovement idles the model and, through this agent's
					// StopMovement, clears moving, so the message fires once per arrival.
					pedestrian.StopMovement();
					pedestrian.gameObject.SendMessage("OnMovementFinished", SendMessageOptions.DontRequireReceiver);
				}

				// Stuck check
				Vector3 motion = transform.position - lastPosition;
				// Speed comes from real displacement; the first frame after a warp sees the jump
				// as a high speed, which resets the stuck timer.
				currentSpeed = motion.magnitude / Time.deltaTime;
				lastPosition = transform.position;

				// With the default walkSpeed of 1 the threshold is 0.25 units per second. Staying
				// below it for 0.5 seconds of total time sends OnMovementStuck and restarts the
				// timer, so a stuck pedestrian is reported again every 0.5 seconds.
				if (moving && currentSpeed < walkSpeed * 0.25f) 
				{
					stuckCounter += Time.deltaTime;
					if (stuckCounter >= 0.5f) 
					{
						pedestrian.gameObject.SendMessage("OnMovementStuck", SendMessageOptions.DontRequireReceiver);
						stuckCounter = 0f;
					}
				} 
				else 
				{
					stuckCounter = 0f;
				}
			}
		}
	}
}

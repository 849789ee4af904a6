// Stand-in for the Unity engine: NavMeshAgent, which walks its object straight to its destination at its
// speed each frame, turning to face the way it goes, and drops its path on arrival.
using System;

namespace UnityEngine.AI
{
	public sealed class NavMeshAgent : Behaviour
	{
		float agentSpeed = 3.5f;
		float agentAngularSpeed = 120f;
		float agentAcceleration = 8f;
		float agentStoppingDistance;
		float agentRadius = 0.5f;
		float agentHeight = 2f;
		float agentBaseOffset;
		bool agentAutoRepath = true;
		bool agentAutoBraking = true;
		bool agentAutoTraverseOffMeshLink = true;
		bool agentUpdatePosition = true;
		bool agentUpdateRotation = true;
		int agentAvoidancePriority = 50;
		ObstacleAvoidanceType avoidance = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		[NonSerialized] Vector3 target;
		[NonSerialized] bool pathSet;
		[NonSerialized] bool stopped;
		[NonSerialized] float remaining;

		public float speed
		{
			get { return agentSpeed; }
			set { agentSpeed = value; }
		}

		// Degrees per second.
		public float angularSpeed
		{
			get { return agentAngularSpeed; }
			set { agentAngularSpeed = value; }
		}

		// Kept as data: the agent moves at its full speed at once.
		public float acceleration
		{
			get { return agentAcceleration; }
			set { agentAcceleration = value; }
		}

		public float stoppingDistance
		{
			get { return agentStoppingDistance; }
			set { agentStoppingDistance = value; }
		}

		public float radius
		{
			get { return agentRadius; }
			set { agentRadius = value; }
		}

		public float height
		{
			get { return agentHeight; }
			set { agentHeight = value; }
		}

		public float baseOffset
		{
			get { return agentBaseOffset; }
			set { agentBaseOffset = value; }
		}

		public bool autoRepath
		{
			get { return agentAutoRepath; }
			set { agentAutoRepath = value; }
		}

		public bool autoBraking
		{
			get { return agentAutoBraking; }
			set { agentAutoBraking = value; }
		}

		public bool autoTraverseOffMeshLink
		{
			get { return agentAutoTraverseOffMeshLink; }
			set { agentAutoTraverseOffMeshLink = value; }
		}

		public int avoidancePriority
		{
			get { return agentAvoidancePriority; }
			set { agentAvoidancePriority = value; }
		}

		public ObstacleAvoidanceType obstacleAvoidanceType
		{
			get { return avoidance; }
			set { avoidance = value; }
		}

		public Vector3 destination
		{
			get { return pathSet ? target : transform.position; }
			set { SetDestination(value); }
		}

		public bool hasPath
		{
			get { return pathSet; }
		}

		// The straight-line distance left to the destination; 0 without a path.
		public float remainingDistance
		{
			get { return pathSet ? Vector3.Distance(transform.position, target) : remaining; }
		}

		// A new destination sets a stopped agent going again (the legacy Stop/Resume pair's agent, which the
		// scripts stop and then send on with a destination, as their SimpleNavAgent does).
		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			pathSet = true;
			stopped = false;
			return true;
		}

		// The legacy pair: Stop keeps the path, Resume goes on along it.
		public void Stop()
		{
			stopped = true;
		}

		public void Resume()
		{
			stopped = false;
		}

		public void ResetPath()
		{
			pathSet = false;
			remaining = 0f;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		void OnDisable()
		{
			ResetPath();
		}

		void Update()
		{
			if (!pathSet || stopped)
				return;
			Transform t = transform;
			Vector3 position = t.position;
			Vector3 toTarget = target - position;
			float distance = toTarget.magnitude;
			float stopAt = Mathf.Max(agentStoppingDistance, 0f);
			if (distance <= stopAt || distance < 1e-4f)
			{
				Arrive(distance);
				return;
			}
			Vector3 direction = toTarget / distance;
			float stepLength = Mathf.Max(agentSpeed, 0f) * Time.deltaTime;
			bool arrives = stepLength >= distance - stopAt;
			if (arrives)
				stepLength = distance - stopAt;
			if (agentUpdatePosition)
				t.position = position + direction * stepLength;
			if (agentUpdateRotation)
				Face(t, direction);
			if (arrives)
				Arrive(stopAt);
		}

		void Arrive(float distance)
		{
			pathSet = false;
			remaining = distance;
		}

		// Turns towards the direction of travel (on the ground plane) by at most angularSpeed this frame.
		void Face(Transform t, Vector3 direction)
		{
			Vector3 flat = new Vector3(direction.x, 0f, direction.z);
			if (flat.sqrMagnitude < 1e-8f)
				return;
			Quaternion goal = Quaternion.LookRotation(flat);
			Quaternion from = t.rotation;
			float angle = Quaternion.Angle(from, goal);
			float most = Mathf.Max(agentAngularSpeed, 0f) * Time.deltaTime;
			t.rotation = angle <= most || angle < 1e-3f ? goal : Quaternion.SlerpUnclamped(from, goal, most / angle);
		}
	}
}

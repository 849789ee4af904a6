/*
 * Moves an AI car along a graph of edges. It holds a current edge, an offset along it, and a
 * look-ahead path of following edges that is topped up at random to at least MinPathLength. Each
 * frame, UpdatePosition advances the offset by speed times delta time and rolls leftover distance
 * onto the next path edge. UpdatePath then re-registers the car as arriving on edges it will soon
 * reach, and UpdateStopPosition records where it last stopped. Locked edges hold the car in place
 * unless they are ignored. An eased sideways diversion can offset the car from the edge centre
 * line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Timers;

namespace Game.Traffic
{
	public class AICarProxy : CarProxy
	{
		/// <summary>
		/// Permanent stays until RemoveIgnoreLockedEdge is called; EnterTime is removed when the
		/// car moves onto the edge; ExitTime is removed when the car leaves it.
		/// </summary>
		public enum LockedEdgeIgnoreType
		{
			Permanent = 0,
			EnterTime = 1,
			ExitTime = 2
		}

		/// <summary>
		/// Chooses the edge Indicator that GetRandomSuccessingEdge prefers: Left and Right match
		/// the same indicator, Straight matches IndicatorType.None, and None applies no filter.
		/// </summary>
		public enum NextDirection
		{
			None = 0,
			Straight = 1,
			Left = 2,
			Right = 3
		}

		/// <summary>
		/// VerifyPath appends random successors until the rest of the current edge plus
		/// successingPathLength reaches this value. For example, 30 left plus a 120 path gives 150,
		/// so a 60-long successor is added, making 210.
		/// </summary>
		public const float MinPathLength = 200.0f;
		/// <summary>
		/// Passed to PathLocker.UpdatePath together with the time limit. An edge ahead counts as
		/// arriving if its start is within this distance or is reachable within
		/// EdgeArrivingTimeLimit seconds at the current speed.
		/// </summary>
		public const float EdgeArrivingDistance = 0.0f;
		public const float EdgeArrivingTimeLimit = 3.0f;

		/// <summary>
		/// WarpTo and the movement code dereference aiCar, so it must be set before the car is moved
		/// or warped.
		/// </summary>
		private TrafficSimulator.AICar aiCar;
		private float speed;
		/// <summary>
		/// Distance travelled from the start of Edge; after moving onto the next edge it is reduced
		/// by the old edge's length.
		/// </summary>
		private float edgeLengthPosition;
		/// <summary>
		/// Sum of the lengths of every edge in Path. SchedulePath, VerifyPath and
		/// GetSuccessingEdgeFromPath keep it in step with the list.
		/// </summary>
		private float successingPathLength;
		private Vector3 lastStopPosition;
		private float stopPositionResetCounter;
		private bool ignoreLockedEdges;
		/// <summary>
		/// Set when the car moves onto a locked edge; UpdatePosition then returns early each frame
		/// until the edge unlocks.
		/// </summary>
		private bool edgeLocked;
		private Dictionary<Edge, LockedEdgeIgnoreType> ignoredLockedEdges;
		private Vector3 lastPosition;

		/// <summary>
		/// Current sideways offset applied to the position; zero means the car follows the edge
		/// exactly.
		/// </summary>
		private float diversion;
		private float targetDiversion;
		/// <summary>
		/// Scales the forward step while diverted, so that distance along the offset curve matches
		/// speed times delta time.
		/// </summary>
		private float diversionRatio;
		private float targetDiversionRatio;
		private Easing.FloatEasing diversionEasing;

		public AICarProxy()
		{
			this.ignoreLockedEdges = false;

			this.speed = 0.0f;
			this.edgeLengthPosition = 0.0f;
			this.successingPathLength = 0.0f;

			this.diversion = 0.0f;
			this.targetDiversion = 0.0f;
			this.diversionRatio = 1.0f;
			this.targetDiversionRatio = 1.0f;

			this.lastStopPosition = Vector3.zero;
			this.ignoredLockedEdges = new Dictionary<Edge, LockedEdgeIgnoreType>();
		}

		public AICarProxy(Edge edge, float edgeLength)
		{
			this.ignoreLockedEdges = false;
			this.Edge = edge;
			this.diversion = 0.0f;
			this.targetDiversion = 0.0f;
			this.diversionRatio = 1.0f;
			this.targetDiversionRatio = 1.0f;
			this.edgeLengthPosition = edgeLength;
			this.ignoredLockedEdges = new Dictionary<Edge, LockedEdgeIgnoreType>();
		}

		/// <summary>
		/// SchedulePath accepts the path only if its first edge starts at this edge's end node. Its
		/// UpdatePath step does nothing here because aiCar is still null.
		/// </summary>
		public AICarProxy(Edge edge, float edgeLength, List<Edge> path)
		{
			this.ignoreLockedEdges = false;
			this.Edge = edge;
			this.diversion = 0.0f;
			this.targetDiversion = 0.0f;
			this.diversionRatio = 1.0f;
			this.targetDiversionRatio = 1.0f;
			this.edgeLengthPosition = edgeLength;
			this.ignoredLockedEdges = new Dictionary<Edge, LockedEdgeIgnoreType>();
			this.SchedulePath(path);
		}

		/// <summary>
		/// Returns the fields to their freshly constructed values, and also drops any running
		/// diversion easing and the locked-edge hold.
		/// </summary>
		public void Reset()
		{
			this.ignoreLockedEdges = false;

			this.speed = 0.0f;
			this.edgeLengthPosition = 0.0f;
			this.successingPathLength = 0.0f;

			this.diversion = 0.0f;
			this.targetDiversion = 0.0f;
			this.diversionRatio = 1.0f;
			this.targetDiversionRatio = 1.0f;

			this.lastStopPosition = Vector3.zero;
			this.ignoredLockedEdges = new Dictionary<Edge, LockedEdgeIgnoreType>();

			this.Edge = null;
			this.edgeLengthPosition = 0.0f;

			this.diversionEasing = null;


			this.edgeLocked = false;
		}

		public float EdgeLengthPosition {
			get {
				return this.edgeLengthPosition;
			}
		}

		public bool IgnoreLockedEdges {
			get {
				return this.ignoreLockedEdges;
			}
			set {
				this.ignoreLockedEdges = value;
			}
		}

		public float CurrentEdgeRemainingDistance {
			get {
				if (this.Edge == null)
					return 0.0f;
				
				// For example, an edge of length 50 with the car at 20 gives 30.
				return this.Edge.Length - this.edgeLengthPosition;
			}
		}

		public TrafficSimulator.AICar AICar {
			get {
				return this.aiCar;
			}
			set {
				this.aiCar = value;
			}
		}

		public float Speed {
			get {
				return speed;
			}
			set {
				this.speed = value;
			}
		}

		/// <summary>
		/// Unregisters the car as blocker and arriving car from the old edge and every path edge,
		/// then places it on the new edge. It builds a fresh random path and re-registers arrivals
		/// from the new position. The edge must be non-null, because VerifyPath and the speed-limit
		/// check dereference it.
		/// </summary>
		public void WarpTo(Edge edge, float edgePosition)
		{
			
			if (this.Edge != null)
			{
				this.Edge.RemoveBlocker(this);
				this.Edge.RemoveArrivingCar(this);
			}

			if (Path != null)
			{
				for (int i = 0; i < Path.Count; i++)
				{
					Path[i].RemoveBlocker(this);
					Path[i].RemoveArrivingCar(this);
				}
			}

			Path = null;
			successingPathLength = 0.0f;
			
			this.Edge = edge;
			this.edgeLengthPosition = edgePosition;

			VerifyPath();
			UpdatePath();

			// A ComputedSpeedLimit of -1 means no limit is set, so maxSpeed keeps its previous
			// value.
			if (this.Edge.ComputedSpeedLimit > 0.0f)
			{
				aiCar.carMovement.maxSpeed = this.Edge.ComputedSpeedLimit * TrafficSimulator.AICarMovement.KmhToMs;
			}
		}

		/// <summary>
		/// Discards the current path and regenerates it so that, at each junction while the path
		/// grows to MinPathLength, successors with the matching indicator are chosen whenever one
		/// exists.
		/// </summary>
		public void ForceNextDirection(NextDirection nextDirection)
		{
			if (Path != null)
			{
				for (int i = 0; i < Path.Count; i++)
				{
					Path[i].RemoveBlocker(this);
					Path[i].RemoveArrivingCar(this);
				}
			}

			Path = null;
			successingPathLength = 0.0f;
			
			VerifyPath(nextDirection);
			UpdatePath();
		}

		public void AddIgnoreLockedEdge(Edge edgeToIgnore, LockedEdgeIgnoreType ignoreType)
		{
			// Removing first lets a repeated call replace the ignore type instead of throwing on a
			// duplicate key.
			ignoredLockedEdges.Remove(edgeToIgnore);
			ignoredLockedEdges.Add(edgeToIgnore, ignoreType);
		}

		public void RemoveIgnoreLockedEdge(Edge edgeToRemove)
		{
			ignoredLockedEdges.Remove(edgeToRemove);
		}

		public bool IgnoresLockedEdge(Edge edge)
		{
			return ignoredLockedEdges.ContainsKey(edge);
		}

		/// <summary>
		/// A non-positive time is rejected with false. Otherwise the easing runs from the current
		/// diversion to the target and is advanced by UpdateDiversion each frame.
		/// </summary>
		public bool Divert(float targetDiversion, float time)
		{
			if (time <= 0.0f)
				return false;

			this.diversionEasing = new Easing.FloatEasing(this.diversion, targetDiversion, time, Easing.EasingType.InOutQuad);
			this.targetDiversion = targetDiversion;
			return true;
		}
		
		public void UpdatePosition()
		{
			// The order matters: the car moves first, so that arrival registrations and stop
			// tracking use the new position.
			UpdatePosition(true);
			UpdatePath();
			UpdateStopPosition();
		}

		/// <summary>
		/// With updateDistance false, the car is placed at its current offset without being
		/// advanced. The method calls itself that way after crossing an edge end, so leftover
		/// distance that spans several short edges is consumed one edge per call.
		/// </summary>
		public void UpdatePosition(bool updateDistance)
		{
			if (Edge == null)
				return;

			// Tops up the look-ahead path every frame, since crossing edges consumes it.
			VerifyPath();

			if (edgeLocked)
			{
				if (EdgeLocked(Edge))
					return;
				this.edgeLocked = false;
			}

			float distance = 0.0f;

			if (updateDistance)
			{
				UpdateDiversion();

				// While the diversion is zero, the full step is added to the offset.
				distance = this.speed * Time.deltaTime;

				if (this.diversion == 0.0f)
				{
					this.edgeLengthPosition += distance;
				}
				else
				{
					// The ratio eases toward its target at a rate of ten times delta time rather
					// than jumping to it, which smooths the forward step.
					this.diversionRatio = Mathf.Lerp(this.diversionRatio, this.targetDiversionRatio, Time.deltaTime * 10.0f);
					this.edgeLengthPosition += distance * diversionRatio;
				}
			}
			
			if (this.edgeLengthPosition <= this.Edge.Length)
			{
				this.Position = Edge.LengthPoint(this.edgeLengthPosition);

				if (this.diversion == 0.0f)
				{
					this.Direction = Edge.LengthTangent(this.edgeLengthPosition);	
				}
				else
				{
					UpdatePositionAccordingDiversion(updateDistance, distance);
					// While diverted, heading comes from the actual movement since the last frame,
					// because the edge tangent ignores the sideways offset.
					this.Direction = this.Position - this.lastPosition;
				}
				this.Direction = this.Direction.normalized;
				this.lastPosition = this.Position;
			}
			else
			{
				// The overshoot carries over: on an edge of 50, an offset of 53 becomes 3 on the
				// next edge.
				this.edgeLengthPosition = this.edgeLengthPosition - Edge.Length;

				PrevEdge = Edge;
				// If the path is empty this is null, and the recursive call below returns at its
				// null check.
				Edge = GetSuccessingEdgeFromPath();

				if (PrevEdge != null && ignoredLockedEdges.ContainsKey(PrevEdge))
				{
					if (ignoredLockedEdges[PrevEdge] == LockedEdgeIgnoreType.ExitTime)
						RemoveIgnoreLockedEdge(PrevEdge);
				}
				
				if (this.Edge != null)
				{
					this.Edge.AddArrivingCar(this);
					this.Edge.AddEdgeCar(this);

					if (this.Edge.ComputedSpeedLimit > 0.0f)
					{
						aiCar.carMovement.maxSpeed = this.Edge.ComputedSpeedLimit * TrafficSimulator.AICarMovement.KmhToMs;
					}
				}
				
				if (PrevEdge != null)
				{
                    PrevEdge.RemoveArrivingCar(this);					
					
					// Indicators are switched off after leaving a turn edge unless the new edge
					// turns the same way.
					if (PrevEdge.Indicator == Edge.IndicatorType.Left || PrevEdge.Indicator == Edge.IndicatorType.Right)
					{
						if (Edge == null || Edge.Indicator != PrevEdge.Indicator)
						{
							aiCar.carLights.DeactivateIndicatorsDelayed();
						}
					}
				}

				// If the new edge is locked, the recursive call returns early, so Position stays
				// where it was on the previous edge and later frames hold there until the lock
				// clears.
				if (this.Edge != null && EdgeLocked(this.Edge))
				{
					this.edgeLocked = true;
				}

				// EnterTime entries are removed only after the lock check above, so they still
				// exempt the car from the lock as it enters.
				if (this.Edge != null && ignoredLockedEdges.ContainsKey(this.Edge))
				{
					if (ignoredLockedEdges[this.Edge] == LockedEdgeIgnoreType.EnterTime)
						RemoveIgnoreLockedEdge(this.Edge);
				}

				UpdatePosition(false);
			}
		}

		/// <summary>
		/// Looks along the path for the first locked edge whose start lies within distance of the
		/// car. The current edge itself is not tested. For example, with 10 remaining, a distance
		/// of 40 and path edges of 20 (free) and 30 (locked), the result is true with
		/// distanceToLockedEdge 30.
		/// </summary>
		public bool IsLockedEdgeAhead(float distance, out Edge lockedEdge, out float distanceToLockedEdge)
		{
			lockedEdge = null;
			distanceToLockedEdge = 0.0f;
			
			if (this.ignoreLockedEdges)
				return false;
			
			if (this.Path == null)
				return false;
			
			float distanceTotal = 0.0f;
			
			if (Edge != null)
			{
				distanceTotal = Edge.Length - this.edgeLengthPosition;
			}
			
			// If the look-ahead ends on the current edge, no path edge can be reached.
			if (distance <= distanceTotal)
				return false;
			
			for (int i = 0; i < this.Path.Count; i++)
			{
				Edge edge = this.Path[i];
				
				if (EdgeLocked(edge))
				{
					lockedEdge = edge;
					distanceToLockedEdge = distanceTotal;
					return true;
				}
				distanceTotal += edge.Length; 
				
				if (distance <= distanceTotal)
					return false;
			}
			
			return false;
		}

		/// <summary>
		/// Reports the distance from the car to the start of the given edge if it lies within
		/// distance. It returns 0 when the car is already on that edge, and leaves distanceToEdge
		/// at infinity when the edge is not found.
		/// </summary>
		public bool IsEdgeAhead(float distance, Edge edge, out float distanceToEdge)
		{
			distanceToEdge = float.PositiveInfinity;

			if (Path == null)
				return false;

			float distanceTotal = 0.0f;

			if (Edge != null)
			{
				if (Edge == edge)
				{
					distanceToEdge = 0.0f;
					return true;
				}

				distanceTotal = Edge.Length - this.edgeLengthPosition;
			}

			if (distance <= distanceTotal)
				return false;

			for (int i = 0; i < this.Path.Count; i++)
			{
				Edge pathEdge = this.Path[i];

				if (pathEdge == edge)
				{
					distanceToEdge = distanceTotal;
					return true;
				}
				
				distanceTotal += pathEdge.Length;
				
				if (distance <= distanceTotal)
					return false;
			}

			return false;
		}

		/// <summary>
		/// Returns the unit tangent at the point aheadDistance ahead, walking through the current
		/// edge and then the path edges. Beyond the end of the path, it uses the tangent at the end
		/// of the last edge reached.
		/// </summary>
		public Vector3 GetAheadDirection(float aheadDistance)
		{
			
			if (this.Edge == null)
				return Direction;
			
			float aheadCarVirtualPosition = edgeLengthPosition + aheadDistance;

			if (aheadCarVirtualPosition <= this.Edge.Length)
			{
				Vector3 dir = this.Edge.LengthTangent(aheadCarVirtualPosition);
				dir.Normalize();
				return dir;
			}
			else
			{
				if (this.Path == null || this.Path.Count == 0)
				{
					Vector3 dir = this.Edge.LengthTangent(this.Edge.Length);
					dir.Normalize();
					return dir;
				}

				aheadCarVirtualPosition -= this.Edge.Length;

				for (int i = 0; i < this.Path.Count; i++)
				{
					Edge edge = this.Path[i];

					if (aheadCarVirtualPosition <= edge.Length)
					{
						Vector3 dir = edge.LengthTangent(aheadCarVirtualPosition);
						dir.Normalize();
						return dir;
					}
					else
						aheadCarVirtualPosition -= edge.Length;
				}

				Edge lastEdge = this.Path[this.Path.Count - 1];
				Vector3 lastEdgeDir = lastEdge.LengthTangent(lastEdge.Length);
				lastEdgeDir.Normalize();
				return lastEdgeDir;
			}
		}

		/// <summary>
		/// Returns false, and keeps the old path, when there is no current edge, the list is null
		/// or empty, or its first edge does not start at the current edge's end node. The list is
		/// kept by reference, so VerifyPath may append to the caller's list.
		/// </summary>
		public bool SchedulePath(List<Edge> newPath)
		{
			if (this.Edge == null)
				return false;

			if (newPath == null || newPath.Count == 0)
				return false;


            if (!this.Edge.EndNode.StartingEdges.Contains(newPath[0]))
                return false;

			if (this.Path != null)
			{
				// Only arriving registrations are dropped here; UpdatePath below re-adds those
				// still within reach.
				for (int i = 0; i < this.Path.Count; i++)
				{
					this.Path[i].RemoveArrivingCar(this);
				}
			}

			this.Path = newPath;
			this.successingPathLength = 0.0f;

			for (int i = 0; i < newPath.Count; i++)
			{
				this.successingPathLength += newPath[i].Length;
			}

			VerifyPath();
			UpdatePath();

			return true;
		}

		/// <summary>
		/// Needs both a path and aiCar, because the car lights passed along come from aiCar.
		/// </summary>
		private void UpdatePath()
		{		
			if (this.Path != null && this.aiCar != null)
			{
				float currentEdgeDistance = 0.0f;
				if (this.Edge != null)
				{
					currentEdgeDistance = this.Edge.Length - this.edgeLengthPosition;
				}

				PathLocker.UpdatePath(this, this.Speed, this.Edge, currentEdgeDistance,
                    this.Path, EdgeArrivingTimeLimit, EdgeArrivingDistance, this.aiCar.carLights);
			}
		}

		/// <summary>
		/// Requires a non-null Edge. It stops extending early when the last edge has no successors.
		/// </summary>
		private void VerifyPath(NextDirection nextDirection = NextDirection.None)
		{
			float currentPositionRemainingDistance = this.Edge.Length - this.edgeLengthPosition;

            float pathVerificationDistance = currentPositionRemainingDistance + successingPathLength;

            Edge lastPathEdge = this.Edge;
            if (Path != null && Path.Count > 0)
            {
                lastPathEdge = Path[Path.Count - 1];
            }

            while (pathVerificationDistance < MinPathLength)
            {
                Edge successingEdge = GetRandomSuccessingEdge(lastPathEdge, nextDirection);

                if (successingEdge != null)
				{
                    pathVerificationDistance += successingEdge.Length;
					successingPathLength += successingEdge.Length;

					if (Path == null)
						Path = new List<Edge>();

					Path.Add(successingEdge);
                    lastPathEdge = successingEdge;
				}
                else
                    return;
			}
		}

        private Edge GetRandomSuccessingEdge(Edge fromEdge, NextDirection nextDirection = NextDirection.None)
		{      
            // The filter falls back to every successor when none has the wanted indicator, so a
            // direction request never strands the car.
            List<Edge> successingEdges = fromEdge.EndNode.StartingEdges;

			if (successingEdges == null || successingEdges.Count == 0)
				return null;

            if (nextDirection != NextDirection.None)
            {
                List<Edge> filteredSuccesingEdges = new List<Edge>();
                for (int i = 0; i < successingEdges.Count; i++)
                {
                    if (nextDirection == NextDirection.Left && successingEdges[i].Indicator == Edge.IndicatorType.Left)
                    {
                        filteredSuccesingEdges.Add(successingEdges[i]);
                    }
                    else if (nextDirection == NextDirection.Right && successingEdges[i].Indicator == Edge.IndicatorType.Right)
                    {
                        filteredSuccesingEdges.Add(successingEdges[i]);
                    }
                    else if (nextDirection == NextDirection.Straight && successingEdges[i].Indicator == Edge.IndicatorType.None)
                    {
                        filteredSuccesingEdges.Add(successingEdges[i]);
                    }
                }
                if (filteredSuccesingEdges.Count > 0)
                {
                    successingEdges = filteredSuccesingEdges;
                }
            }

            // Random.Range with integer arguments excludes the maximum, so any index from 0 to
            // Count - 1 may be chosen.
            int randomIndex = UnityEngine.Random.Range(0, successingEdges.Count);
            return successingEdges[randomIndex];
		}

		/// <summary>
		/// Removes and returns the first path edge, copying the rest into a new list and
		/// subtracting the removed edge's length from successingPathLength.
		/// </summary>
		private Edge GetSuccessingEdgeFromPath()
		{
			if (this.Path == null || this.Path.Count == 0)
				return null;

			List<Edge> path = new List<Edge>();

			for (int i = 1; i < this.Path.Count; i++)
				path.Add(Path[i]);
			
			Edge successingEdge = Path[0];
			
			this.successingPathLength -= successingEdge.Length;

			this.Path = path;

			return successingEdge;	
		}

		private void UpdateStopPosition()
		{		
			// At 0.5 or below the car counts as stopped. Once it has moved for more than 5 seconds
			// the stop point is cleared, and it stays cleared until the next stop because the
			// counter is not reset on that branch.
			if (Speed <= 0.5f)
			{
				this.lastStopPosition = Position;
				this.stopPositionResetCounter = 0.0f;
			}
			else if (this.stopPositionResetCounter > 5.0f)
			{
				this.lastStopPosition = Vector3.zero;
			}
			else
				this.stopPositionResetCounter += Time.deltaTime;
		}

		/// <summary>
		/// The global ignore flag and per-edge ignore entries override both ordinary locks and
		/// stop-sign locks.
		/// </summary>
		private bool EdgeLocked(Edge edge)
		{
			if (this.ignoreLockedEdges)
				return false;
			
			if (this.ignoredLockedEdges.ContainsKey(edge))
				return false;
			
			return edge.Locked || edge.LockedByStopSign(lastStopPosition);
		}

		private void UpdateDiversion()
		{
			if (this.diversionEasing != null)
			{
				if (this.diversionEasing.Update())
				{
					this.diversion = this.diversionEasing.Value;
				}
				else
				{
					this.diversionEasing = null;

					if (this.targetDiversion == 0.0f)
					{
						this.diversion = 0.0f;
						this.diversionRatio = 1.0f;
						this.targetDiversionRatio = 1.0f;
					}
				}
			}
		}


		private void UpdatePositionAccordingDiversion(bool updateDistance, float distance)
		{
			Vector3 direction = this.Edge.LengthTangent(this.edgeLengthPosition);
			// The offset direction is perpendicular to the tangent in the horizontal plane. For a
			// tangent of +z, the cross product with up is -x, and the negation gives +x.
			Vector3 diversionDir = -Vector3.Cross(direction, Vector3.up);
			diversionDir.Normalize();

			this.Position = this.Position + diversionDir * this.diversion;

			if (updateDistance)
			{
				float currentMoveLength = (this.Position - this.lastPosition).magnitude;

				if (distance > 0.0f && currentMoveLength > 0.0f)
				{
					// Ratio of intended step to actual displacement: a step of 1 that moved the
					// car 1.25 gives 0.8, which shortens later steps.
					this.targetDiversionRatio = distance / currentMoveLength;
				}			
			}
		}
	}
}

/*
 * Base road segment between two nodes, holding traffic state that cars share: blockers, arriving
 * cars and cars on the edge, higher-priority edges, traffic lights, and stop and speed-limit
 * settings. Locked combines blockers, light states and priority traffic into one answer that AI
 * cars query before entering. The geometric members return zero here and are meant to be
 * overridden by concrete shapes. The constructor and the node setters keep each node's starting
 * and ending edge lists in step with the edge.
 */
using UnityEngine;
using System;
using Game.TrafficSimulator;
using System.Collections.Generic;

namespace Game.Traffic
{
	public class Edge
	{
		public enum IndicatorType
		{
			None,
			Left,
			Right
		};

		public enum EdgeSideType
		{
			None,
			RoadEdge,
			DashedLine,
			SolidLine,
			DoubleSolidLine
		};

		protected int id;
		protected Node startNode;
		protected Node endNode;
		/// <summary>
		/// -1 means unset; see ComputedSpeedLimit.
		/// </summary>
		protected float speedLimit;
		protected int layer;
		
		protected float approachSpeed;
		protected float approachSpeedResetTime;
		protected bool isStop;
		protected IndicatorType indicator;
		protected EdgeSideType leftSide;
		protected EdgeSideType rightSide;
		protected float lockTolerance;
		
		protected HashSet<CarProxy> blockers;
		protected List<CarProxy> arrivingCars;
		protected List<CarProxy> edgeCars;
		protected List<Edge> higherPriorityEdges;
		/// <summary>
		/// Counts each car added with AddEdgeCar; removing cars does not lower it.
		/// </summary>
		protected int carsCounter;
		
		protected List<TrafficLights> trafficLights;
		protected bool playerCar;
		protected bool predictedPlayerPath;

		protected float inheritedSpeedLimit;

		public Edge(Node startNode, Node endNode)
		{
			this.startNode = startNode;
			this.endNode = endNode;
			this.id = -1;
			this.speedLimit = -1.0f;
			this.inheritedSpeedLimit = -1.0f;
			this.approachSpeed = -1.0f;
			this.isStop = false;
			this.approachSpeedResetTime = 0.5f;
			this.blockers = new HashSet<CarProxy>();
			this.arrivingCars = new List<CarProxy>();
			this.edgeCars = new List<CarProxy>();
			this.higherPriorityEdges = new List<Edge>();
			this.trafficLights = new List<TrafficLights>();
			this.indicator = IndicatorType.None;
			this.leftSide = EdgeSideType.SolidLine;
			this.rightSide = EdgeSideType.RoadEdge;
			this.lockTolerance = 0.5f;
			this.carsCounter = 0;
			this.layer = 0;

			// Registering here is what lets StartingEdges on the end node list this edge as a
			// successor when paths are built.
			startNode.AddStartingEdge(this);
			endNode.AddEndingEdge(this);
		}
		
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public int Layer {
			get {
				return layer;
			}
			set {
				layer = value;
			}
		}

		public virtual Node StartNode
		{
			get
			{
				return startNode;
			}
			set
			{
				// The edge is unregistered from the old node before the field changes, so it is
				// never listed under two nodes.
				startNode.RemoveStartingEdge(this);
				this.startNode = value;
				startNode.AddStartingEdge(this);
			}
		}

		public virtual Node EndNode
		{
			get
			{
				return endNode;
			}
			set
			{
				endNode.RemoveEndingEdge(this);
				this.endNode = value;
				endNode.AddEndingEdge(this);
			}
		}

		public virtual float LockTolerance {
			get {
				return lockTolerance;
			}
			set {
				lockTolerance = value;
			}
		}

		public virtual bool IsStop {
			get {
				return isStop;
			}
			set {
				isStop = value;
			}
		}

		public virtual EdgeSideType LeftSide {
			get {
				return leftSide;
			}
			set {
				leftSide = value;
			}
		}
		
		public virtual EdgeSideType RightSide {
			get {
				return rightSide;
			}
			set {
				rightSide = value;
			}
		}

		public virtual float SpeedLimit 
		{
			get 
			{
				return speedLimit;
			}
			set 
			{
				speedLimit = value;
			}
		}

		public virtual float InheritedSpeedLimit
		{
			get 
			{
				return inheritedSpeedLimit;
			}
			set 
			{
				inheritedSpeedLimit = value;
			}
		}

		/// <summary>
		/// The edge's own limit wins over the inherited one. If both are -1, the result is -1,
		/// which callers treat as "no limit" by checking for a value above zero.
		/// </summary>
		public virtual float ComputedSpeedLimit
		{
			get 
			{
				if (speedLimit != -1.0f)
				{
					return speedLimit;
				}
				else
				{
					return inheritedSpeedLimit;
				}
			}
		}

		public virtual float ApproachSpeed {
			get {
				return approachSpeed;
			}
			set {
				approachSpeed = value;
			}
		}

		public virtual float ApproachSpeedResetTime {
			get {
				return approachSpeedResetTime;
			}
			set {
				approachSpeedResetTime = value;
			}
		}
		
		public virtual IndicatorType Indicator {
			get {
				return indicator;
			}
			set {
				indicator = value;
			}
		}
		
		public virtual bool PlayerCar {
			get {
				return playerCar;
			}
			set {
				playerCar = value;
			}
		}

		public virtual bool PredictedPlayerPath {
			get {
				return predictedPlayerPath;
			}
			set {
				predictedPlayerPath = value;
			}
		}

		public virtual bool Locked 
		{
			get 
			{
				if (blockers.Count > 0)
					return true;
				
				if (BlockedByTrafficLights)
					return true;
				
				if (BlockedByPriorityCars)
					return true;
				
				return false;
			}
		}

		/// <summary>
		/// A higher-priority edge blocks this one if cars are on it, or if cars are arriving there
		/// and its own lights are not holding them.
		/// </summary>
		public virtual bool BlockedByPriorityCars
		{	
			get 
			{
				for (int i = 0; i < higherPriorityEdges.Count; i++)
				{
					if (higherPriorityEdges[i].HasEdgeCars)
						return true;
					
					if (higherPriorityEdges[i].HasArrivingCars && ! higherPriorityEdges[i].BlockedByTrafficLights)
						return true;
				}
				
				return false;
			}
		}

		/// <summary>
		/// Builds a fresh list each call with the same rules as BlockedByPriorityCars. A car can
		/// appear twice if it is in both lists of one edge.
		/// </summary>
		public virtual List<CarProxy> PriorityCars
		{	
			get 
			{
				List<CarProxy> priorityCars = new List<CarProxy>();
				for (int i = 0; i < higherPriorityEdges.Count; i++)
				{
					if (higherPriorityEdges[i].HasEdgeCars)
						priorityCars.AddRange(higherPriorityEdges[i].EdgeCars);
					if (higherPriorityEdges[i].HasArrivingCars && ! higherPriorityEdges[i].BlockedByTrafficLights)
						priorityCars.AddRange(higherPriorityEdges[i].ArrivingCars);
				}
				return priorityCars;
			}
		}

		public virtual List<Edge> HigherPriorityEdges {
			get {
				return higherPriorityEdges;
			}
			set {
				higherPriorityEdges = value;
			}
		}
		
		public virtual List<TrafficLights> TrafficLights {
			get {
				return trafficLights;
			}
			set {
				trafficLights = value;
			}
		}
		
		/// <summary>
		/// Any green light clears the edge at once, even if others are red. For example, [Red,
		/// Green] returns false, and an empty list also returns false.
		/// </summary>
		public virtual bool BlockedByTrafficLights
		{
			get
			{
				int blockersCount = 0;
				
				for (int i = 0; i < trafficLights.Count; i++)
				{
					if (trafficLights[i].State == TrafficLightsState.Green)
						return false;
					
					if (trafficLights[i].State == TrafficLightsState.Red)
						blockersCount ++;
					
					if (trafficLights[i].State == TrafficLightsState.Orange)
						blockersCount ++;
					
					if (trafficLights[i].State == TrafficLightsState.OrangeRed)
						blockersCount ++;					
				}
				return blockersCount > 0;
			}
		}
		
		/// <summary>
		/// Like BlockedByTrafficLights, but orange states do not block.
		/// </summary>
		public virtual bool BlockedByTrafficLightsRedOnly
		{
			get
			{
				int blockersCount = 0;
				
				for (int i = 0; i < trafficLights.Count; i++)
				{
					if (trafficLights[i].State == TrafficLightsState.Green)
						return false;
					
					if (trafficLights[i].State == TrafficLightsState.Red)
						blockersCount ++;
				}
				return blockersCount > 0;
			}
		}
		
		public virtual bool HasArrivingCars {
			get {
				return arrivingCars.Count > 0;
			}
		}
		
		public virtual bool HasEdgeCars
		{
			get 
			{
				return edgeCars.Count > 0;
			}
		}

		public virtual List<CarProxy> EdgeCars
		{
			get {
				return edgeCars;
			}
		}

		public virtual List<CarProxy> ArrivingCars {
			get {
				return arrivingCars;
			}
		}

		public virtual int CarsCounter {
			get {
				return carsCounter;
			}
		}

		/// <summary>
		/// The first entry is the car that registered as arriving earliest among those still
		/// listed.
		/// </summary>
		public virtual bool FirstArrivingCarEquals(CarProxy car)
		{
			if (arrivingCars.Count == 0)
				return false;

			return arrivingCars[0] == car;
		}

		public virtual void AddEdgeCar(CarProxy edgeCar)
		{
			if (!edgeCars.Contains(edgeCar))
			{
				edgeCars.Add(edgeCar);
				carsCounter ++;
			}
		}

		public virtual void AddArrivingCar(CarProxy arrivingCar)
		{
			if (!arrivingCars.Contains(arrivingCar))
			{
				arrivingCars.Add(arrivingCar);
			}
		}

		public virtual void RemoveArrivingCar(CarProxy arrivingCar)
		{
			// Removes the car from both the arriving and the on-edge lists, so a single call
			// clears every registration except blockers.
			arrivingCars.Remove(arrivingCar);
			edgeCars.Remove(arrivingCar);
		}

		public virtual HashSet<CarProxy> Blockers {
			get {
				return blockers;
			}
		}

		public virtual void AddBlocker(CarProxy blocker)
		{
			blockers.Add(blocker);
		}

		public virtual void RemoveBlocker(CarProxy blocker)
		{
			blockers.Remove(blocker);
		}

		public virtual void RemoveFromNodes()
		{
			startNode.RemoveStartingEdge(this);
			endNode.RemoveEndingEdge(this);
		}

		/// <summary>
		/// Always zero in this base class; AICarProxy carries overshoot past an edge's length onto
		/// the next one, so subclasses must override this.
		/// </summary>
		public virtual float Length 
		{
			get
			{
				return 0.0f;
			}
		}

		public virtual void NodePositionsUpdated()
		{
		}

		/// <summary>
		/// A stop-sign edge stays locked unless the car's last stop point is within 4 units of the
		/// start node, that is, a squared distance of at most 16. AICarProxy clears that point to
		/// zero after 5 seconds of driving.
		/// </summary>
		public virtual bool LockedByStopSign(Vector3 carLastStoppedWorldPoint)
		{
			if (! isStop)
				return false;
			
			float stopDistanceThreshold = 16.0f;
			
			if (((this.StartNode.Position - carLastStoppedWorldPoint).sqrMagnitude) <= stopDistanceThreshold)
				return false;
			
			return true;
		}

		#region Methods

		public virtual Vector3 Point(float time) {
			return Vector3.zero;
		}

		public virtual Vector3 LengthPoint(float lengthFromStart) {
			return Vector3.zero;
		}


		public virtual Vector3 Tangent(float time) {
			return Vector3.zero;
		}

		public virtual Vector3 LengthTangent(float lengthFromStart) {
			return Vector3.zero;
		}

		public virtual Vector3 ClosestPoint(Vector3 point, out float length)
		{
			length = 0.0f;
			return Vector3.zero;
		}


		#endregion
	}
}

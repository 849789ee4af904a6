/*
 * Base state shared by car proxies: id, world position and heading, the current and previous edge,
 * a model, and an upcoming path of edges. Its path queries check whether a given edge lies ahead
 * in that path.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Timers;

namespace Game.Traffic
{
	public class CarProxy
	{
		private int id;
		private Vector3 position;
		private Vector3 direction;
		private Edge edge;
		private Model trafficModel;
		private List<Edge> path;
		private Edge prevEdge;

		public CarProxy()
		{
			// -1 marks a proxy that has not been given an id yet.
			this.id = -1;
		}

		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public Vector3 Position {
			get {
				return position;
			}
			set {
				position = value;
			}
		}

		public Vector3 Direction {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}

		public Edge Edge {
			get {
				return edge;
			}
			set {
				edge = value;
			}
		}

		public Edge PrevEdge {
			get {
				return prevEdge;
			}
			set {
				prevEdge = value;
			}
		}
		
		public Edge NextEdge 
		{
			get 
			{
				if (path == null || path.Count == 0)
					return null;
				else
					return this.path[0];
			}
		}
		public Model TrafficModel {
			get {
				return trafficModel;
			}
			set {
				trafficModel = value;
			}
		}

		public List<Edge> Path {
			get {
				return path;
			}
			set {
				path = value;
			}
		}
		
		#region Methods

		/// <summary>
		/// Scans the path in order and returns false if the current edge shows up in the path
		/// before the target edge.
		/// </summary>
		public virtual bool IsEdgeAhead(Edge edge)
		{
			if (Path == null)
				return false;

			for (int i = 0; i < Path.Count; i++)
			{
				if (Edge != null && Edge == Path[i])
					return false;

				if (Path[i] == edge)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same scan as the Edge overload, but matches on edge Id.
		/// </summary>
		public virtual bool IsEdgeAhead(int edgeId)
		{
			if (Path == null)
				return false;
			
			for (int i = 0; i < Path.Count; i++)
			{
				if (Edge != null && Edge == Path[i])
					return false;
				
				if (Path[i].Id == edgeId)
					return true;
			}
			return false;
		}
		#endregion // Methods
	}
}

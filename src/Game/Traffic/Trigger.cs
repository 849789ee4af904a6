/*
 * Holds a positioned trigger with an id and a list of events, where each event is a pair of
 * strings for its type and its code. Both constructors start with id -1 and an empty event list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Traffic
{
	public class Trigger
	{
		protected int id;
		protected Vector3 position;
		protected List<TriggerEvent> events;
		
		public Trigger()
		{
			this.position = Vector3.zero;
			this.id = -1;
			this.events = new List<TriggerEvent>();
		}
		
		public Trigger(Vector3 position)
		{
			this.position = position;
			this.id = -1;
			this.events = new List<TriggerEvent>();
		}
		
		public int Id { get {return this.id ; } set { this.id = value; }}
		public Vector3 Position { get { return this.position ; } set { this.position = value; }}
		public List<TriggerEvent> Events { get { return this.events ; } set { this.events = value; }}
	}
	
	public class TriggerEvent
	{
		public TriggerEvent()
		{
			// Both strings start empty rather than null, so splitting or comparing Code works
			// before anything is assigned.
			this.Type = string.Empty;
			this.Code = string.Empty;
		}

		public string Type { get; set; }
		
		public string Code { get; set; }
	}
}

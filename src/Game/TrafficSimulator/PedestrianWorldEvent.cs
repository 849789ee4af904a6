/*
 * Data for an event sent to pedestrians: a type, a world position and a radius that defaults to 0,
 * which PedestriansController treats as reaching every tracked pedestrian.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PedestrianWorldEvent
	{
		public PedestrianWorldEvent(PedestrianWorldEventType type, Vector3 position)
		{
			Type = type;
			Position = position;
			Radius = 0f;
		}
		
		public PedestrianWorldEvent(PedestrianWorldEventType type, Vector3 position, float radius)
		{
			Type = type;
			Position = position;
			Radius = radius;
		}
		
		public PedestrianWorldEventType Type { get; set; }
		public Vector3 Position { get; set; }
		public float Radius { get; set; }
	}
}

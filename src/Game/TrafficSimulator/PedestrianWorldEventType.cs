/*
 * Kinds of world event for pedestrians; TrafficAccident is the only one.
 */
namespace Game.TrafficSimulator
{
	public enum PedestrianWorldEventType
	{
		TrafficAccident
	}
}

/*
 * The behaviour kinds a pedestrian can be given: Default or Empty.
 */
namespace Game.TrafficSimulator
{
	public enum PedestrianBehaviourType
	{
		Default,
		Empty
	}
}

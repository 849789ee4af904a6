/*
 * The animation kinds a pedestrian can use: default male or default female.
 */
namespace Game.TrafficSimulator
{
	public enum PedestrianAnimationType
	{
		DefaultMale,
		DefaultFemale
	}
}

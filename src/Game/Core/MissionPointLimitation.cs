/*
 * Restrictions a mission point may carry: a required stop, car-only or pedestrian-only.
 */
namespace Game.Core
{
	public enum MissionPointLimitation
	{
		StopRequired,
		CarOnly,
		PedestrianOnly
	}
}

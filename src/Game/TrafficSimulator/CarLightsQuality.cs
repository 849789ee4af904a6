/*
 * Three quality levels for car lights, ordered from Low to High.
 */
namespace Game.TrafficSimulator
{
	public enum CarLightsQuality
	{
		Low,
		Medium,
		High
	}
}

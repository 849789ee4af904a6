/*
 * States of a car's lights: off, on, daytime, or main beam.
 */
namespace Game.TrafficSimulator
{
	public enum CarLightsState
	{
		Off,
		On,
		Daytime,
		MainBeamHeadlights
	}
}

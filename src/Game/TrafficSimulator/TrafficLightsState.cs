/*
 * States a traffic light can show, including turned off and flashing orange.
 */
namespace Game.TrafficSimulator
{
	public enum TrafficLightsState
	{
		TurnedOff,
		Red,
		Orange,
		Green,
		OrangeRed,
		FlashingOrange
	}
}

/*
 * Which turn indicators are on: none, left, right, or both together.
 */
namespace Game.TrafficSimulator
{
	public enum CarIndicatorsState
	{
		Off,
		Left,
		Right,
		Both
	}
}

/*
 * Kinds of map point; these values differ from Minimap's marker config numbers.
 */
namespace Game.Core
{
	public enum MapPOIType
	{
		SimpleMissionStart,
		ComplexMissionStart,
		MissionTarget,
		Cinema
	}
}

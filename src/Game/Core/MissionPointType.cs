namespace Game.Core
{
	public enum MissionPointType
	{
		SimpleMissionStart,
		ComplexMissionStart,
		MissionTarget,
		// The mission controller tests MissionStart where every producer sets SimpleMissionStart.
		MissionStart = SimpleMissionStart
	}
}

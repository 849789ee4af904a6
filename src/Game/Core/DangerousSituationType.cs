namespace Game.Core
{
	/// <summary>
	/// The names are part of the locale keys DangerousSituations.&lt;name&gt;.*.
	/// </summary>
	public enum DangerousSituationType
	{
		Unspecified,
		CloseDistance,
		RightOfWay,
		DrivingInTheOpposite,
		Overtaking,
		NoWinker,
		Pedestrian,
		Speeding
	}
}

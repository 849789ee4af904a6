namespace Game.TrafficSimulator
{
	/// <summary>
	/// None, the unset value, is the default of a fresh field.
	/// </summary>
	public enum PlayerCarEdgePosition
	{
		None,
		OnEdge,
		Left,
		Right
	}
}

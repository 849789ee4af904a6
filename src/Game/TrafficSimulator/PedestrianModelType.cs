namespace Game.TrafficSimulator
{
	/// <summary>
	/// Each value names the prefab &lt;value&gt;PedestrianModel.
	/// </summary>
	public enum PedestrianModelType
	{
		Default,
		RobotKyle,
		TeddyBear,
		Teddy,
		Carl,
		Justin,
		Vincent,
		Mia,
		Joan,
		Joan2,
		Joan3,
		Joan4,
		Alexis
	}
}

namespace Game.TrafficSimulator
{
	/// <summary>
	/// The names are data keys: Cars.xml CarType texts and the names of the car prefabs.
	/// </summary>
	public enum CarType
	{
		SkodaOctaviaCombi
	}
}

namespace Game.TrafficSimulator
{
	/// <summary>
	/// The names are data keys: Cars.xml CarType texts and the names of the car prefabs. Only
	/// SkodaOctaviaCombi is named by the code; SkodaFabia is the garage's second car and the AI
	/// cars' second layer.
	/// </summary>
	public enum CarType
	{
		SkodaOctaviaCombi,
		SkodaFabia
	}
}

namespace Game.TrafficSimulator
{
	public enum DangerousSituationState
	{
		Detecting,
		ActiveInProgess,
		ActiveRaiseNow,
		// The setup panel tests Ready where the situations set Detecting.
		Ready = Detecting
	}
}

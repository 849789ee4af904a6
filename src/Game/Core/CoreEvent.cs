namespace Game.Core
{
	/// <summary>
	/// The name of a value is the method name a listener receives it by.
	/// </summary>
	public enum CoreEvent
	{
		MissionAccomplished,
		MissionFailed,
		MissionAccomplishedWindowClosed
	}
}

namespace Game.Core
{
	/// <summary>
	/// Editor comes first: the controller starts at the default value and its first assignment is
	/// SimulatorOnly, which must differ from it to be activated.
	/// </summary>
	public enum CoreMode
	{
		Editor,
		Gameplay,
		GameplayWithEditor,
		SimulatorOnly,
		Situations
	}
}

namespace Game.TrafficEditor
{
	public enum TrafficEditorMode
	{
		Edit,
		Simulate,
		// The drag handlers test TrafficGraphEditor where the editor sets Edit.
		TrafficGraphEditor = Edit
	}
}

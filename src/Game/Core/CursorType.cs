/*
 * Three cursor display modes: visible, hidden, or automatically hidden.
 */
namespace Game.Core
{
	public enum CursorType
	{
		Visible,
		Hidden,
		AutoHide
	}
}

/*
 * Callback type with no arguments, raised when a popup is closed.
 */
namespace Game.Menu
{
	public delegate void PopupCloseDelegate();
}

/*
 * Callback type with no arguments, raised when a window closes.
 */
namespace Game.Core
{
	public delegate void WindowCloseDelegate();
}

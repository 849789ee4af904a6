/*
 * Callback for a yes/no popup; its argument tells which answer was chosen.
 */
namespace Game.Menu
{
	public delegate void PopupCloseDelegateYesNo(bool yes);
}

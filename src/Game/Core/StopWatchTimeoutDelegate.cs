/*
 * Callback type with no arguments, raised when a stopwatch times out.
 */
namespace Game.Core
{
	public delegate void StopWatchTimeoutDelegate();
}

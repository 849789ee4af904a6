/*
 * Callback for an offered mission; MissionWindow passes true on Accept, false otherwise.
 */
namespace Game.Core
{
	public delegate void MissionAcceptedDelegate(bool accepted);
}

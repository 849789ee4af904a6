/*
 * The camera views the car camera can use, including two free modes.
 */
namespace Game.TrafficSimulator
{
	public enum CarCameraMode
	{
		FollowClose,
		FollowDistant,
		DriverLook,
		FlyIn,
		TopDown,
		Free,
		UserFree
	}
}

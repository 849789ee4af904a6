using UnityEngine;


namespace Game.TrafficSimulator
{
	/// <summary>
	/// Base class for camera collision detection.
	/// </summary>
	public class CameraViewCollision : MonoBehaviour 
	{
		public bool debug;

		/// <summary>
		/// Default does no collision and keeps the requested distance; subclasses return a shorter
		/// one.
		/// </summary>
		public virtual float Process(Vector3 cameraTarget, Vector3 cameraDir, float distance)
		{
			return distance;
		}
	}
}

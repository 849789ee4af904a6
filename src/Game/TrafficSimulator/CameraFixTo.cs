/*
 * Copies the assigned transform's position and rotation onto this camera every LateUpdate; does
 * nothing while unassigned.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CameraFixTo : CameraController
	{
		public Transform position;
		
		public void ResetLook()
		{
		}

		void LateUpdate()
		{
			if(position != null)
			{
				transform.position = position.transform.position;
				transform.rotation = position.transform.rotation;
			}
		}
	}
}

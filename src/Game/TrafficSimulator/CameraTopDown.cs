/*
 * Hovers the camera 60 units above a point 5 units ahead of the car, easing toward it at rate 5,
 * while always looking at a point 15 units ahead of the car.
 */
using UnityEngine;
using Game.Core;
using Game.Utils;

namespace Game.TrafficSimulator
{	
public class CameraTopDown : CameraController 
{
	public Transform carCenter;
	
	private float height = 60f;
	private float positionShift = 5f;
	private float lookShift = 15f;
	
	void LateUpdate () 
	{
		// move or return 
		if (carCenter != null)
		{
			Vector3 targetPosition = carCenter.position + carCenter.forward * positionShift + Vector3.up * height;
			Vector3 targetLook = carCenter.position + carCenter.forward * lookShift;
			
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 5);
			transform.LookAt(targetLook);
		}
	}	

}
}

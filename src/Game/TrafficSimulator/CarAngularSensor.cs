/*
 * Samples a car-detection cone one ray at a time. Each DetectCars call aims a single ray in a
 * random direction within horizontalAngleSpan by verticalAngleSpan degrees around the sensor's
 * forward axis, and returns every "Car" layer collider along rayLength. Coverage of the cone
 * builds up over repeated calls, and DrawDebugLines traces the cone's four corner rays.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CarAngularSensor : CarDetectionSensor
	{
		public float horizontalAngleSpan = 20;
		public float verticalAngleSpan = 5;
		public float rayLength = 50;

		public override System.Collections.Generic.List<Collider> DetectCars()
		{
			var returnData = new System.Collections.Generic.List<Collider>();

			var horizontalAngle = Random.Range(0, horizontalAngleSpan);
			var verticalAngle = Random.Range(0, verticalAngleSpan);

			var carForwardRay = transform.forward * rayLength;
			// Offsets run from minus half to plus half of the span, e.g. span 20 with a draw of 15
			// turns the ray 5 degrees about the sensor's up axis; the vertical tilt about
			// transform.right is applied afterward.
			carForwardRay = Quaternion.AngleAxis(-horizontalAngleSpan * 0.5f + horizontalAngle, transform.up) * carForwardRay;
			carForwardRay = Quaternion.AngleAxis(-verticalAngleSpan * 0.5f + verticalAngle, transform.right) * carForwardRay;

			if (AICarDetector.RenderDebugLines)
			{
				Debug.DrawLine(transform.position, transform.position + carForwardRay, Color.red);
			}

			var ray = new Ray(transform.position, carForwardRay);

			LayerMask layerMask = LayerMask.GetMask(new string[]{ "Car" }); // No ignoremask, using layerMask
			// RaycastAll returns hits in no guaranteed order, and one car can contribute several
			// colliders.
			var hits = Physics.RaycastAll(ray, rayLength, layerMask);

			for (int i = 0; i < hits.Length; i++)
			{
				returnData.Add(hits[i].collider);
			}

			return returnData;
		}

		/// <summary>
		/// Each corner uses the extreme half-span offsets, which bound the directions DetectCars
		/// samples.
		/// </summary>
		protected override void DrawDebugLines()
		{
			// Left Top

			var leftTopRay = transform.forward * rayLength;
			leftTopRay = Quaternion.AngleAxis(-horizontalAngleSpan * 0.5f, transform.up) * leftTopRay;
			leftTopRay = Quaternion.AngleAxis(-verticalAngleSpan * 0.5f, transform.right) * leftTopRay;

			Debug.DrawLine(transform.position, transform.position + leftTopRay, Color.white);

			// Right Top

			var rightTopRay = transform.forward * rayLength;
			rightTopRay = Quaternion.AngleAxis(horizontalAngleSpan * 0.5f, transform.up) * rightTopRay;
			rightTopRay = Quaternion.AngleAxis(-verticalAngleSpan * 0.5f, transform.right) * rightTopRay;

			Debug.DrawLine(transform.position, transform.position + rightTopRay, Color.white);

			// Left Bottom

			var leftBottomRay = transform.forward * rayLength;
			leftBottomRay = Quaternion.AngleAxis(-horizontalAngleSpan * 0.5f, transform.up) * leftBottomRay;
			leftBottomRay = Quaternion.AngleAxis(verticalAngleSpan * 0.5f, transform.right) * leftBottomRay;

			Debug.DrawLine(transform.position, transform.position + leftBottomRay, Color.white);

			// Right Bottom

			var rightBottomRay = transform.forward * rayLength;
			rightBottomRay = Quaternion.AngleAxis(horizontalAngleSpan * 0.5f, transform.up) * rightBottomRay;
			rightBottomRay = Quaternion.AngleAxis(verticalAngleSpan * 0.5f, transform.right) * rightBottomRay;

			Debug.DrawLine(transform.position, transform.position + rightBottomRay, Color.white);
		}
	}
}

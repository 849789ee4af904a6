using UnityEngine;
using Game.TrafficSimulator;

namespace Game.Core
{
	/// <summary>
	/// The car's rear-view mirrors on the HUD: three cameras that sit at the mirror points of the
	/// player car and whose pictures the mirrors view shows. They run only while Visible (the car
	/// camera sets it in the driver's view) and a car's points are set.
	/// </summary>
	public class Mirrors : MonoBehaviour
	{
		public Camera leftMirrorCamera;
		public Camera rightMirrorCamera;
		public Camera backMirrorCamera;
		public GameObject mirrorsView;

		private CarCameraPoints carCameraPoints;
		private bool visible;

		/// <summary>
		/// Null when no car is followed; the mirrors then hide.
		/// </summary>
		public CarCameraPoints CarCameraPoints
		{
			get
			{
				return carCameraPoints;
			}
			set
			{
				carCameraPoints = value;
				UpdateVisibility();
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
				UpdateVisibility();
			}
		}

		void Awake()
		{
			UpdateVisibility();
		}

		/// <summary>
		/// After the car has moved in Update and FixedUpdate, so the mirrors do not lag a frame.
		/// </summary>
		void LateUpdate()
		{
			if (visible && carCameraPoints != null)
			{
				FollowMirrorPoint(leftMirrorCamera, carCameraPoints.leftMirror);
				FollowMirrorPoint(rightMirrorCamera, carCameraPoints.rightMirror);
				FollowMirrorPoint(backMirrorCamera, carCameraPoints.backMirror);
			}
		}

		/// <summary>
		/// A camera whose mirror point the car lacks stays off.
		/// </summary>
		private void UpdateVisibility()
		{
			bool show = visible && carCameraPoints != null;

			mirrorsView.SetActive(show);
			leftMirrorCamera.enabled = show && carCameraPoints.leftMirror != null;
			rightMirrorCamera.enabled = show && carCameraPoints.rightMirror != null;
			backMirrorCamera.enabled = show && carCameraPoints.backMirror != null;

			LateUpdate();
		}

		private void FollowMirrorPoint(Camera mirrorCamera, Transform mirrorPoint)
		{
			if (mirrorPoint != null)
			{
				mirrorCamera.transform.position = mirrorPoint.position;
				mirrorCamera.transform.rotation = mirrorPoint.rotation;
			}
		}
	}
}

/*
 * Moves the camera from a start pose to a destination pose over interval seconds, using two named
 * iTween tweens with cubic ease-in-out: one for position and one for rotation. A timed Invoke then
 * raises FlyInFinished or FlyToFinished. CancelFlyIn stops both tweens and the pending invoke, and
 * FlyIn calls it first so a new flight replaces any running one.
 */
using UnityEngine;
using System.Collections;

namespace Game.TrafficSimulator
{
	public class FlyInCamera : CameraController
	{
		public float interval = 1.0f;
		/// <summary>
		/// The fixed names let CancelFlyIn stop exactly these tweens through StopByName.
		/// </summary>
		private string moveName = "CameraFlyInMovementTween";
		private string rotateName = "CameraFlyInRotationalTween";
		
		public event System.EventHandler FlyInFinished;
		public event System.EventHandler FlyToFinished;

		void OnFlyInFinished()
		{
			if (FlyInFinished != null)
				FlyInFinished (this, new System.EventArgs());
		}
		
		void OnFlyToFinished()
		{
			if (FlyToFinished != null)
				FlyToFinished (this, new System.EventArgs());
		}
		
		public void FlyIn(Vector3 fromPosition, Quaternion fromRotation, Vector3 toPosition, Quaternion toRotation, bool isFlyIn)
		{
			CancelFlyIn ();
			transform.position = fromPosition;
			transform.rotation = fromRotation;
			
			Hashtable hashtable = new Hashtable();
			hashtable.Add("name", moveName);
			hashtable.Add("time", interval);
			hashtable.Add("position", toPosition);
			hashtable.Add("islocal", false);
			hashtable.Add("easetype", iTween.EaseType.easeInOutCubic);
			iTween.MoveTo(gameObject, hashtable);

			Hashtable hashtable2 = new Hashtable();
			hashtable2.Add ("name", rotateName);
			hashtable2.Add ("time", interval);
			// The rotation tween is given Euler angles, so the quaternion is converted.
			hashtable2.Add ("rotation", toRotation.eulerAngles);
			hashtable2.Add ("islocal", false);
			hashtable2.Add ("easetype", iTween.EaseType.easeInOutCubic);
			iTween.RotateTo (gameObject, hashtable2);
			
			// The finish event is timed with Invoke, not with the tween's own completion;
			// CancelFlyIn cancels it with the tweens.
			if (isFlyIn)
				Invoke ("OnFlyInFinished", interval);
			else
				Invoke ("OnFlyToFinished", interval);
		}
		
		public void CancelFlyIn()
		{
			iTween.StopByName (moveName);
			iTween.StopByName (rotateName);
			// CancelInvoke without arguments cancels every pending Invoke on this component,
			// including both finish events.
			CancelInvoke ();
		}
	}
}

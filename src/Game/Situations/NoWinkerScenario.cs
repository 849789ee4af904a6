/*
 * Stages a scripted two-car incident on the NoWinker level. Car A starts on edge 0 at offset 2.5
 * with speed 0 and supplies the camera points; car B starts on edge 5 at offset 14 moving at 30 /
 * PlayerCar.MsToKmh. Play unpauses the simulator and, 3.4 s later, sets car A's speed limits to 0
 * and turns on its brake lights. Update watches both cars for a crash and lights their indicators,
 * and car B's crash leads 2 s further on to Restart and the SituationsController GUI. Stop cancels
 * pending steps and puts both cars back.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class NoWinkerScenario : SituationScenario
	{
		private AICar carA;
		private AICar carB;
		private bool carACrashed;
		private bool carBCrashed;

		/// <summary>
		/// Reapplied by Stop after it re-runs gameplay.Init.
		/// </summary>
		private int cameraMode = 0;
		public override void Init (int cameraMode)
		{
			CoreController.Instance.LoadLevel ("ScenarioLevels/NoWinker");

			this.InitCarA ();
			this.InitCarB ();
			
			this.carACrashed = false;
			this.carBCrashed = false;
			
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = this.carA.carCameraPoints;
			CoreController.Instance.gameplay.Init ();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset ();
			
			this.SetCameraMode (cameraMode);
		}

		public override void SetCameraMode (int cameraMode)
		{
			this.cameraMode = cameraMode;
			if (cameraMode == 0) {
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.DriverLook;
				this.carA.CinematicCameraEnabled = false;
			} else if (cameraMode == 1) {
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowClose;
				this.carA.CinematicCameraEnabled = false;
			} else if (cameraMode == 2) {
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowDistant;
				this.carA.CinematicCameraEnabled = true;
			}
		}
		
		/// <summary>
		/// Both AI car properties are inert: the getters return null and the setter ignores its
		/// value.
		/// </summary>
		public override List<AICar> InvolvedAICars {
			get {
				return null;
			}
		}

		public override AICar SelectedAICar {
			get {
				return null;
			}
			set {
			}
		}
		
		/// <summary>
		/// Removes every simulator car; a later Init then adds new cars, since both fields are
		/// null.
		/// </summary>
		public override void Release ()
		{
			CoreController.Instance.simulator.RemoveAllCars ();
			
			this.carA = null;
			this.carB = null;
		}
		
		public override void Play ()
		{
			if (!CoreController.Instance.simulator.Pause) {
				this.Stop ();
			}
			
			CoreController.Instance.simulator.Pause = false;
			
			// The only scheduled step; pressing Play again within 3.4 s runs Stop, which cancels
			// it.
			base.Invoke ("StartBreaking", 3.4f);
		}
		
		public override void Stop ()
		{
			base.CancelInvoke ();
			
			this.ResetCarA ();
			this.ResetCarB ();
			this.carACrashed = false;
			this.carBCrashed = false;
			
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = this.carA.carCameraPoints;
			CoreController.Instance.gameplay.Init ();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset ();
		
			this.SetCameraMode (this.cameraMode);
		}

		private void StartBreaking ()
		{
			this.carA.carMovement.maxSpeed = 0;
			this.carA.carMovement.targetSpeed = 0;
			// InitCarA switches the stop lights off again, so a reset clears this.
			this.carA.carLights.StopLightsOn = true;
		}
		
		private void InitCarA ()
		{
			Edge edge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById (0);
			
			if (this.carA == null) {
				// Both branches use the same edge and offset, so ResetCarA returns car A to its
				// Init spot.
				this.carA = CoreController.Instance.simulator.AddCar (0, edge, 2.5f, true);
			} else {
				this.carA.WarpTo (edge, 2.5f);
			}
			this.carA.carMovement.SetInstantSpeed (0);
			this.carA.carMovement.speedFactor = 1;
			this.carA.carLights.LightsQuality = CarLightsQuality.High;
			this.carA.carLights.StopLightsOn = false;
			this.carA.Kinematic = false;
			this.carA.LockDetectors (0);
		}
		
		private void InitCarB ()
		{
			Edge edge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById (5);
			
			if (this.carB == null) {
				this.carB = CoreController.Instance.simulator.AddCar (0, edge, 14, true);
			} else {
				this.carB.WarpTo (edge, 14);
			}
			this.carB.carMovement.SetInstantSpeed (30 / PlayerCar.MsToKmh);
			this.carB.carMovement.speedFactor = 1;
			this.carB.carLights.LightsQuality = CarLightsQuality.High;
			this.carB.carLights.StopLightsOn = false;
			this.carB.Kinematic = false;
			this.carB.LockDetectors (0);
		}
		private void ResetCarA ()
		{
			this.carA.Reset ();
			this.InitCarA ();
		}
		
		private void ResetCarB ()
		{
			this.carB.Reset ();
			this.InitCarB ();
		}
		
		private void Update ()
		{		
			// Crash latches: car A's indicators light 1 s after its crash and car B's 1.5 s after;
			// only car B's path goes on to Restart, 3.5 s after its crash.
			if (this.carA != null && this.carA.Crashed && !this.carACrashed) {
				this.carACrashed = true;			
				this.carA.CancelInvoke ();
				base.Invoke ("StartCarAIndicators", 1);
			}
			if (this.carB != null && this.carB.Crashed && !this.carBCrashed) {
				this.carBCrashed = true;			
				this.carB.CancelInvoke ();
				base.Invoke ("StartCarBIndicators", 1.5f);
			}
		}
		
		private void Restart ()
		{
			// Cancels any invokes still pending, such as car A's indicators if car A crashed
			// within the last second.
			base.CancelInvoke ();
			
			var controller = GameObject.FindObjectOfType (typeof(SituationsController)) as SituationsController;
			controller.ShowGUI ();
		}
		
		private void StartCarAIndicators ()
		{
			this.carA.carLights.IndicatorsState = CarIndicatorsState.Both;
		}

		private void StartCarBIndicators ()
		{
			this.carB.carLights.IndicatorsState = CarIndicatorsState.Both;
			base.Invoke ("Restart", 2f);
		}
	}
}

/*
 * Stages a scripted two-car incident on the CloseDistance level. Cars A and B start on edge 1 at
 * offsets 19 and 5 with the same initial speed, and car B's camera points are used. Init and Stop
 * leave the simulator paused with both cars placed. Play unpauses it, and braking begins only when
 * StartBreakingCallback receives a script event for AI car A: car A panic-brakes and car B reacts
 * 0.1 s later. Update watches both cars for a crash and lights their indicators, and car B's crash
 * leads back to the SituationsController GUI.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class CloseDistanceScenario : SituationScenario
	{
		private AICar carA;
		private AICar carB;
		/// <summary>
		/// Latches each crash so Update schedules the follow-up only once; Init and Stop clear
		/// them.
		/// </summary>
		private bool carACrashed;
		private bool carBCrashed;

		/// <summary>
		/// Kept so that Stop can reapply the mode after it re-runs gameplay.Init.
		/// </summary>
		private int cameraMode = 0;
		public override void Init (int cameraMode)
		{
			CoreController.Instance.LoadLevel ("ScenarioLevels/CloseDistance");
			this.InitCarA ();
			this.InitCarB ();
			
			this.carACrashed = false;
			this.carBCrashed = false;
			
			// Paused so the cars hold their start positions until Play.
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = this.carB.carCameraPoints;
			CoreController.Instance.gameplay.Init ();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset ();
			
			this.SetCameraMode (cameraMode);
		}
		
		/// <summary>
		/// Values outside 0 to 2 only update the stored mode; the cinematic camera on carB is
		/// enabled only for mode 2.
		/// </summary>
		public override void SetCameraMode (int cameraMode)
		{
			this.cameraMode = cameraMode;
			if (cameraMode == 0) {
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.DriverLook;
				this.carB.CinematicCameraEnabled = false;
			} else if (cameraMode == 1) {
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowClose;
				this.carB.CinematicCameraEnabled = false;
			} else if (cameraMode == 2) {
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowDistant;
				this.carB.CinematicCameraEnabled = true;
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
		/// After this, a new Init finds carA and carB null and adds fresh cars instead of warping
		/// the old ones.
		/// </summary>
		public override void Release ()
		{
			CoreController.Instance.simulator.RemoveAllCars ();
			
			this.carA = null;
			this.carB = null;
		}
		
		/// <summary>
		/// Pressing Play while the scene is running first resets everything through Stop, so the
		/// scene replays from the start.
		/// </summary>
		public override void Play ()
		{
			if (!CoreController.Instance.simulator.Pause) {
				this.Stop ();
			}
			
			CoreController.Instance.simulator.Pause = false;
		}
		
		public override void Stop ()
		{
			// Cancels every pending Invoke on this scenario: car B's braking, the indicators and
			// Restart.
			base.CancelInvoke ();
			
			this.ResetCarA ();
			this.ResetCarB ();
			this.carACrashed = false;
			this.carBCrashed = false;
			
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = this.carB.carCameraPoints;
			CoreController.Instance.gameplay.Init ();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset ();
		
			this.SetCameraMode (this.cameraMode);
		}

		public void StartBreakingCallback (ExecuteScriptOptions options)
		{
			// Ignores player events and events for any car other than carA.
			if (!options.IsPlayer && options.AICar == this.carA) {
				this.StartBreaking ();
			}
		}
		
		private void InitCarA ()
		{
			Edge edge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById (1);
			
			if (this.carA == null) {
				// The first placement adds the car; later ones warp the same car to the same spot,
				// so ResetCarA restores its Init state.
				this.carA = CoreController.Instance.simulator.AddCar (0, edge, 19, true);
			} else {
				this.carA.WarpTo (edge, 19);
			} 
			this.carA.carMovement.SetInstantSpeed (50 / PlayerCar.MsToKmh);
			this.carA.carMovement.speedFactor = 1;
			this.carA.carLights.LightsQuality = CarLightsQuality.High;
			this.carA.carLights.StopLightsOn = false;
			this.carA.Kinematic = false;
		}
		
		private void InitCarB ()
		{
			Edge edge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById (1);
			
			if (this.carB == null) {
				this.carB = CoreController.Instance.simulator.AddCar (0, edge, 5, true);
			} else {
				this.carB.WarpTo (edge, 5);
			}
			this.carB.carMovement.SetInstantSpeed (50 / PlayerCar.MsToKmh);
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
			// Car A's indicators light 1 s after its crash, and car B's 1.5 s after its crash.
			if (this.carA != null && this.carA.Crashed && !this.carACrashed) {
				this.carACrashed = true;			
				// This CancelInvoke targets the car's own component, not this scenario.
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
			base.CancelInvoke ();
			
			var controller = GameObject.FindObjectOfType (typeof(SituationsController)) as SituationsController;
			controller.ShowGUI ();
		}

		private void StartBreaking ()
		{
			this.carA.DoPanicBreaking ();
			base.Invoke ("StartCarBBreaking", 0.1f);
		}

		private void StartCarBBreaking ()
		{
			this.carB.carMovement.maxSpeed = 0;
			this.carB.AICarProxy.Divert (5, 2);
		}
		private void StartCarAIndicators ()
		{
			this.carA.carLights.IndicatorsState = CarIndicatorsState.Both;
		}
		
		/// <summary>
		/// Restart is scheduled only here, so the GUI returns 3.5 s after car B crashes; a crash of
		/// car A alone schedules no restart.
		/// </summary>
		private void StartCarBIndicators ()
		{
			this.carB.carLights.IndicatorsState = CarIndicatorsState.Both;
			base.Invoke ("Restart", 2f);
		}
	}
}

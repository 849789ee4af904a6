/*
 * Stages a scripted two-car incident on the DrivingInTheOpposite level. Car A starts on edge 0 at
 * offset 10 and supplies the camera points; car B starts on edge 1 at offset 32. Play unpauses the
 * simulator and runs a timed sequence: at 2 s car B diverts, and 0.75 s later car A's speeds are
 * zeroed and it diverts as well. A crash of car A lights its indicators and, 2 s later, brings
 * back the SituationsController GUI, while a crash of car B only lights its indicators. Stop
 * cancels the sequence and puts both cars back.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class DrivingInTheOppositeScenario : SituationScenario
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
			CoreController.Instance.LoadLevel ("ScenarioLevels/DrivingInTheOpposite");
			this.InitCarA ();
			this.InitCarB ();
			
			this.carACrashed = false;
			this.carBCrashed = false;
			CoreController.Instance.simulator.Pause = true;
			// The simulator stays paused with car A's camera points in use until Play.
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
			
			// Timeline from Play: StartSituation runs at 2 s and StartBreaking at 2.75 s; Stop
			// cancels whichever step is still pending.
			base.Invoke ("StartSituation", 2);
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
		
		private void StartSituation ()
		{
			this.carB.AICarProxy.Divert (-15, 3.5f);
			
			base.Invoke ("StartBreaking", 0.75f);
		}

		private void StartBreaking ()
		{
			this.carA.carMovement.maxSpeed = 0;
			this.carA.carMovement.targetSpeed = 0;
			this.carA.AICarProxy.Divert (3, 1);
		}
		
		private void InitCarA ()
		{
			Edge edge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById (0);
			
			if (this.carA == null) {
				this.carA = CoreController.Instance.simulator.AddCar (0, edge, 10, true);
			} else {
				this.carA.WarpTo (edge, 10);
			}
			this.carA.carMovement.SetInstantSpeed (50 / PlayerCar.MsToKmh);
			this.carA.carMovement.speedFactor = 1;
			this.carA.carLights.LightsQuality = CarLightsQuality.High;
			this.carA.carLights.StopLightsOn = false;
			this.carA.Kinematic = false;
			this.carA.LockDetectors (0);
		}
		
		private void InitCarB ()
		{
			Edge edge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById (1);
			
			if (this.carB == null) {
				this.carB = CoreController.Instance.simulator.AddCar (0, edge, 32, true);
			} else {
				this.carB.WarpTo (edge, 32);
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
			// Car A's crash triggers its indicators 1 s later and car B's 1.5 s later; each latch
			// is cleared only by Init and Stop.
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

		private void StartCarAIndicators ()
		{
			// Clears every pending invoke first, so a StartCarBIndicators still due is dropped.
			// For example, if car B crashed at t and car A at t + 0.2, car A's call at t + 1.2
			// cancels car B's call at t + 1.5.
			base.CancelInvoke ();
			this.carA.carLights.IndicatorsState = CarIndicatorsState.Both;
			base.Invoke ("Restart", 2f);
		}

		/// <summary>
		/// This Restart cancels no invokes itself; StartCarAIndicators already did so before
		/// scheduling it.
		/// </summary>
		private void Restart ()
		{
			var controller = GameObject.FindObjectOfType (typeof(SituationsController)) as SituationsController;
			controller.ShowGUI ();
		}

		private void StartCarBIndicators ()
		{
			this.carB.carLights.IndicatorsState = CarIndicatorsState.Both;
		}
	}
}

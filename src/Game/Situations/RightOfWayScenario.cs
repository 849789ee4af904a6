/*
 * Sets up and replays a right-of-way scene between two moving cars, with the camera in carB. Both
 * cars are placed with initial speeds and paused until Play. When StartBreakingCallback receives
 * an event for carB, both cars brake in a staggered order. Update watches both cars for a crash,
 * switches on each crashed car's hazard lights once, and carB's crash returns the GUI.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class RightOfWayScenario : SituationScenario
	{
		//==========================================================================================
		// NPCCar - carA
	    // Player's - carB
		
		AICar carA = null;
		AICar carB = null;

		/// <summary>
		/// Latches so that each crash is handled only once. Init and Stop reset them.
		/// </summary>
		bool carACrashed = false;
		bool carBCrashed = false;
		
		/// <summary>
		/// Kept so that Stop can apply the camera mode again.
		/// </summary>
		int cameraMode;
		
		public RightOfWayScenario()
		{
		}
		
		//==========================================================================================
		public override void Init(int cameraMode)
		{
			CoreController.Instance.LoadLevel("ScenarioLevels/RightOfWay");
			InitCarA();
			InitCarB();
			
			carACrashed = false;
			carBCrashed = false;
			
			CoreController.Instance.simulator.Pause = true;
			// The camera is attached to carB, so the camera points come from carB and
			// SetCameraMode toggles carB's cinematic camera.
			CoreController.Instance.gameplay.requestedCarCameraPoints = carB.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
			
			SetCameraMode(cameraMode);
		}
		
		public override void SetCameraMode(int cameraMode)
		{
			this.cameraMode = cameraMode;
			
			if (cameraMode == 0)
			{
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.DriverLook;
				carB.CinematicCameraEnabled = false;
			}
			else if (cameraMode == 1)
			{
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowClose;
				carB.CinematicCameraEnabled = false;
			}
			else if (cameraMode == 2)
			{
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowDistant;
				carB.CinematicCameraEnabled = true;
			}
		}
		
		public override List<AICar> InvolvedAICars
		{
			get { return null; }
		}
		
		public override AICar SelectedAICar
		{
			get { return null; }
			set { }
		}
		
		public override void Release()
		{
			// Cancels pending Invoke calls and removes both cars. The fields are nulled so that
			// the next Init adds fresh cars.
			CancelInvoke();
			CoreController.Instance.simulator.RemoveAllCars();
			carA = null;
			carB = null;
		}

		public override void Play()
		{
			// Stops and resets a running scene first, so each Play starts from the Init positions.
			if (CoreController.Instance.simulator.Pause == false) 
			Stop();
				
			CoreController.Instance.simulator.Pause = false;
		}
		
		public override void Stop()
		{
			CancelInvoke();
			ResetCarA();
			ResetCarB();
			carACrashed = false;
			carBCrashed = false;
			
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = carB.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
			
			SetCameraMode(cameraMode);
		}
		
		public void StartBreakingCallback(ExecuteScriptOptions options)
		{
			// Only an event with IsPlayer false whose AICar is carB triggers braking. Events for
			// carA or any other car are ignored.
			if (options.IsPlayer == false && options.AICar == carB)
			{
				StartBreaking();
			}
		}

		private void InitCarA()
		{
        	Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(3);          

	        if (carA == null)
	       	{
	        	// carA starts at offset 0 on edge 3, already moving at 40. No limit or target
	        	// speed is set here.
	        	carA = CoreController.Instance.simulator.AddCar(0, startEdge, 0f, true);
	        }
        	else
        	{
	        	carA.WarpTo(startEdge, 0f);
        	}

			carA.carMovement.SetInstantSpeed(40f/PlayerCar.MsToKmh);
			carA.carMovement.speedFactor = 1f;
			carA.carLights.LightsQuality = CarLightsQuality.High;
			carA.carLights.StopLightsOn = false;
			
			carA.Kinematic = false;
			carA.LockDetectors(0);
        }
        
		private void InitCarB()
		{
        	Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(0);          

	        if (carB == null)
	       	{
	        	// carB starts at offset 23 on edge 0, already moving at 50.
	        	carB = CoreController.Instance.simulator.AddCar(0, startEdge, 23f, true);
	        }
        	else
        	{
	        	carB.WarpTo(startEdge, 23f);
        	}

			carB.carMovement.SetInstantSpeed(50f/PlayerCar.MsToKmh);
			carB.carMovement.speedFactor = 1f;
			carB.carLights.LightsQuality = CarLightsQuality.High;
			carB.carLights.StopLightsOn = false;
			
			carB.Kinematic = false;
			carB.LockDetectors(0);
        }
        
		private void ResetCarA()
        {
        	// Reset followed by Init returns the car to exactly the Init placement and speed.
        	carA.Reset();
        	InitCarA();
        }
        
		private void ResetCarB()
        {
        	carB.Reset();
        	InitCarB();
        }
        
        private void Update()
		{
			// The null checks cover the time after Release. The latches keep one crash from
			// scheduling the reaction again on every frame.
			if (carA != null && carA.Crashed == true && carACrashed == false)
			{
				carACrashed = true;
				carA.CancelInvoke();
        		Invoke("StartCarAIndicators", 1f);
			}
			
			if (carB != null && carB.Crashed == true && carBCrashed == false)
			{
				carBCrashed = true;
				carB.CancelInvoke();
        		// carB's hazard lights come on 1.5 s after its crash, and Restart follows 2 s
        		// after that. carA's crash only turns on its hazard lights.
        		Invoke("StartCarBIndicators", 1.5f);
			}
		}
		
		/// <summary>
		/// carA's limit drops to zero first, and carB's follows 0.3 s later. Only maxSpeed is
		/// changed, not targetSpeed.
		/// </summary>
		private void StartBreaking()
		{
			carA.carMovement.maxSpeed = 0f;
			
			Invoke("StartCarBBreaking", 0.3f);
		}
		
		private void Restart()
		{
			// Cancels pending timers and shows the scene info and controls again. The cars are not
			// reset until Stop.
			CancelInvoke();
			
			SituationsController situationsController = FindObjectOfType<SituationsController>();
			situationsController.ShowGUI();
		}
		
		private void StartCarBBreaking()
		{
			carB.carMovement.maxSpeed = 0f;
		}
		
		private void StartCarAIndicators()
		{
			carA.carLights.IndicatorsState = CarIndicatorsState.Both;
		}
        
        private void StartCarBIndicators()
		{
			carB.carLights.IndicatorsState = CarIndicatorsState.Both;
			Invoke("Restart", 2f);
		}
	}
}

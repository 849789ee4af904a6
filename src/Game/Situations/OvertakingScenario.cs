/*
 * Sets up and replays a three-car overtaking scene. Car A is the car the camera rides in. Cars B
 * and C start on edge 12, and car C later pulls out with its indicators. Init loads the level and
 * places the cars paused. Play unpauses the scene and, after a delay, starts car C's manoeuvre.
 * Stop puts every car back where Init placed it. Update watches each car's Crashed flag once per
 * frame, turns on that car's hazard lights after a delay, and a crash of car A hands control back
 * to the SituationsController GUI.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class OvertakingScenario : SituationScenario
	{
		//==========================================================================================
		
		AICar carA = null;
		AICar carB = null;
		AICar carC = null;
		
		/// <summary>
		/// One-shot latches so that Update reacts to each car's crash only once. Init and Stop
		/// clear them.
		/// </summary>
		bool carACrashed = false;
		bool carBCrashed = false;
		bool carCCrashed = false;
		
		/// <summary>
		/// Kept so that Stop can apply the chosen camera mode again after it rebuilds the gameplay
		/// camera.
		/// </summary>
		int cameraMode;
		
		public OvertakingScenario()
		{
		}
		
		//==========================================================================================
		public override void Init(int cameraMode)
		{
			// The level is loaded first. The InitCar methods then look up their start edges by id
			// in the simulator's graph.
			CoreController.Instance.LoadLevel("ScenarioLevels/Overtaking");
			InitCarA();
			InitCarB();
			InitCarC();
			
			carACrashed = false;
			carBCrashed = false;
			carCCrashed = false;
			
			// The scene stays paused until Play, so the cars sit at their start positions.
			CoreController.Instance.simulator.Pause = true;
			// The camera points are assigned before gameplay.Init() runs, so the camera is set up
			// for car A.
			CoreController.Instance.gameplay.requestedCarCameraPoints = carA.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
			
			SetCameraMode(cameraMode);
		}
		
		public override void SetCameraMode(int cameraMode)
		{
			this.cameraMode = cameraMode;
			
			// Mode 0 is the driver view, 1 is a close follow and 2 is a distant follow with car
			// A's cinematic camera on. Any other value is stored but leaves the camera unchanged.
			if (cameraMode == 0)
			{
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.DriverLook;
				carA.CinematicCameraEnabled = false;
			}
			else if (cameraMode == 1)
			{
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowClose;
				carA.CinematicCameraEnabled = false;
			}
			else if (cameraMode == 2)
			{
				CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.FollowDistant;
				carA.CinematicCameraEnabled = true;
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
			// Cancels pending Invoke calls such as StartSituation or Restart, and removes the cars
			// from the simulator. The fields are nulled so that the next Init adds new cars
			// instead of warping the removed ones.
			CancelInvoke();
			CoreController.Instance.simulator.RemoveAllCars();
			carA = null;
			carB = null;
			carC = null;
		}

		public override void Play()
		{
			// If the scene is already running, Stop first puts every car back at its start, so
			// Play always replays from the beginning.
			if (CoreController.Instance.simulator.Pause == false) 
			Stop();
				
			CoreController.Instance.simulator.Pause = false;
			
			// Car C's pull-out begins 2.5 s after the scene is unpaused. Stop or Release cancels
			// it if it has not fired yet.
			Invoke("StartSituation", 2.5f);
		}
		
		public override void Stop()
		{
			CancelInvoke();
			ResetCarA();
			ResetCarB();
			ResetCarC();
			carACrashed = false;
			carBCrashed = false;
			carCCrashed = false;
			
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = carA.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
			
			SetCameraMode(cameraMode);
		}
		
		/// <summary>
		/// Ignores its options argument. Every call sets car A's maximum and target speed to zero,
		/// which brings it to a halt.
		/// </summary>
		public void StartBreakingCallback(ExecuteScriptOptions options)
		{
			carA.carMovement.maxSpeed = 0f;
			carA.carMovement.targetSpeed = 0f;
		}
		
		private void StartSituation()
		{
 			// Car C diverts and gets a higher acceleration limit. Its left indicator goes on now
 			// and switches to the right indicator 1 s later.
 			carC.AICarProxy.Divert(-4f, 1.5f);
 			carC.carMovement.maxAcceleration = 8f;
			
			carC.carLights.IndicatorsState = CarIndicatorsState.Left;
			Invoke("CarCRightIndicator", 1f);
		}
		
		private void CarCRightIndicator()
		{
			carC.carLights.IndicatorsState = CarIndicatorsState.Right;
		}
		
		private void InitCarA()
		{
        	Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(6);          

	        // On the first Init, car A is added to the simulator. On later calls from Stop, the
	        // existing car is reused.
	        if (carA == null)
	       	{
	        	carA = CoreController.Instance.simulator.AddCar(0, startEdge, 3f, true);
	        }
        	else
        	{
	        	// On reset carA is warped to offset 3 on edge 6, where a new car is added at
	        	// offset 3.
	        	carA.WarpTo(startEdge, 3f);
        	}

			carA.carMovement.SetInstantSpeed(0f);
			carA.carMovement.speedFactor = 1f;
			// The speed figure is divided by PlayerCar.MsToKmh before it is stored. Car A starts
			// at rest with a 30 limit, and no target speed is set here.
			carA.carMovement.maxSpeed = 30f/PlayerCar.MsToKmh;
			
			carA.carLights.LightsQuality = CarLightsQuality.High;
			carA.carLights.StopLightsOn = false;
			
			carA.Kinematic = false;
			carA.LockDetectors(0);
        }
        
		private void InitCarB()
		{
        	Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(12);          

	        if (carB == null)
	       	{
	        	// Car B starts at offset 17 on edge 12, ahead of car C at offset 2 on the same
	        	// edge. It rolls at 5 with a target of 35.
	        	carB = CoreController.Instance.simulator.AddCar(0, startEdge, 17f, true);
	        }
        	else
        	{
	        	carB.WarpTo(startEdge, 17f);
        	}

			carB.carMovement.SetInstantSpeed(5f/PlayerCar.MsToKmh);
			carB.carMovement.speedFactor = 1f;
			carB.carLights.LightsQuality = CarLightsQuality.High;
			carB.carLights.StopLightsOn = false;
			carB.carMovement.maxSpeed = 35f/PlayerCar.MsToKmh;
			carB.carMovement.targetSpeed = 35f/PlayerCar.MsToKmh;
			
			carB.Kinematic = false;
			carB.LockDetectors(0);
        } 
        
        private void InitCarC()
		{
        	Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(12);          

	        if (carC == null)
	       	{
	        	carC = CoreController.Instance.simulator.AddCar(0, startEdge, 2f, true);
	        }
        	else
        	{
	        	carC.WarpTo(startEdge, 2f);
        	}

			// Car C starts at rest but has the highest limit and target of the three cars, 55.
			carC.carMovement.SetInstantSpeed(0f/PlayerCar.MsToKmh);
			carC.carMovement.speedFactor = 1f;
			carC.carLights.LightsQuality = CarLightsQuality.High;
			carC.carLights.StopLightsOn = false;
			carC.carMovement.maxSpeed = 55f/PlayerCar.MsToKmh;
			carC.carMovement.targetSpeed = 55f/PlayerCar.MsToKmh;
			
			carC.Kinematic = false;
			carC.LockDetectors(0);
        } 
        
		/// <summary>
		/// Each Reset method calls Reset on the car and then Init again, so Stop returns the car to
		/// exactly the Init state.
		/// </summary>
		private void ResetCarA()
        {
        	carA.Reset();
        	InitCarA();
        }
        
		private void ResetCarB()
        {
        	carB.Reset();
        	InitCarB();
        }
        
        private void ResetCarC()
        {
        	carC.Reset();
        	InitCarC();
        }
        
        private void Update()
		{
			// The null check covers the time after Release. The latch makes the crash handling run
			// only once, even though Crashed stays true on later frames.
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
        		Invoke("StartCarBIndicators", 1f);
			}
			
			if (carC != null && carC.Crashed == true && carCCrashed == false)
			{
				carCCrashed = true;
				carC.CancelInvoke();
        		Invoke("StartCarCIndicators", 1f);
			}
		}
		
		private void Restart()
		{
			CancelInvoke();
			
			SituationsController situationsController = FindObjectOfType<SituationsController>();
			situationsController.ShowGUI();
		}
		
		private void StartCarAIndicators()
		{
			carA.carLights.IndicatorsState = CarIndicatorsState.Both;
			// Only car A's crash ends the run. About 3 s after the crash, Restart shows the GUI
			// again; cars B and C only switch on their hazard lights.
			Invoke("Restart", 2f);
		}
        
        private void StartCarBIndicators()
		{
			carB.carLights.IndicatorsState = CarIndicatorsState.Both;
		}
		
		private void StartCarCIndicators()
		{
			carC.carLights.IndicatorsState = CarIndicatorsState.Both;
		}
	}
}

/*
 * Stages a scene in which one car meets a pedestrian. The car starts at rest on edge 0, and a
 * pedestrian is built at a fixed point. Init loads the level and places both paused, and Play
 * unpauses. The timed sequence starts only when StartSituationCallback is called: the car brakes,
 * the pedestrian walks and then runs, and the GUI returns. Stop puts both back at their start.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class PedestrianScenario : SituationScenario
	{
		//==========================================================================================
		
		AICar carA = null;
		Pedestrian pedestrian = null;
		
		/// <summary>
		/// Kept so that Stop can apply the camera mode again after it rebuilds the gameplay camera.
		/// </summary>
		int cameraMode;
		
		public PedestrianScenario()
		{
		}
		
		//==========================================================================================
		public override void Init(int cameraMode)
		{
			// The level is loaded before the car looks up edge 0 and before the pedestrian is
			// built.
			CoreController.Instance.LoadLevel("ScenarioLevels/Pedestrian");
			InitCarA();
			InitPedestrian();
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = carA.carCameraPoints;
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
			CancelInvoke();
			CoreController.Instance.simulator.RemoveAllCars();
			// RemoveAllCars handles the car, but the pedestrian comes from pedestriansController,
			// so its GameObject is destroyed here.
			carA = null;
			
			if (pedestrian != null)
			{
				Destroy(pedestrian.gameObject);
				pedestrian = null;
			}
		}

		public override void Play()
		{
			// A running scene is stopped and reset first, so Play always restarts from the initial
			// positions.
			if (CoreController.Instance.simulator.Pause == false) 
			Stop();
				
			CoreController.Instance.simulator.Pause = false;
		}
		
		public override void Stop()
		{
			CancelInvoke();
			ResetCarA();
			ResetPedestrian();
			CoreController.Instance.simulator.Pause = true;
			CoreController.Instance.gameplay.requestedCarCameraPoints = carA.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
			
			SetCameraMode(cameraMode);
		}
		
		/// <summary>
		/// Timeline from this call: the pedestrian starts walking at once, the car brakes at 1.2 s,
		/// the pedestrian switches to running at 2 s and the GUI is shown at 4 s.
		/// </summary>
		public void StartSituationCallback(ExecuteScriptOptions options)
		{
			Invoke("StartBreaking", 1.2f);
			
			PedestrianWalk();
		}

		private void InitCarA()
		{
        	Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(0);          

	        // The car is added on the first Init. Later Stop calls warp the same car back to
	        // offset 4.
	        if (carA == null)
	       	{
	        	carA = CoreController.Instance.simulator.AddCar(0, startEdge, 4f, true);
	        }
        	else
        	{
	        	carA.WarpTo(startEdge, 4f);
        	}

			carA.carMovement.SetInstantSpeed(0f);
			carA.carMovement.speedFactor = 1f;
			carA.carLights.LightsQuality = CarLightsQuality.High;
			carA.carLights.StopLightsOn = false;
			
			carA.Kinematic = false;
			carA.LockDetectors(0);
        }
		
		private void InitPedestrian()
		{
			// This start point must match the one in ResetPedestrian, or Stop would place the
			// pedestrian somewhere other than Init did.
			Vector3 position = new Vector3(-337f, 0.25f, 75f);
			
			pedestrian = CoreController.Instance.simulator.pedestriansController.BuildPedestrian(position, null, false, 
			                                                                                     PedestrianModelType.Carl,
			                                                                                     PedestrianAnimationType.DefaultMale,
			                                                                                     PedestrianBehaviourType.Empty);
			// The pedestrian is built with an empty behaviour type and is set active here.
			pedestrian.Active = true;
		}
		
		private void StartBreaking()
		{
			// Both the limit and the target are set to zero, so the car stops and stays stopped
			// until Stop runs Init again.
			carA.carMovement.maxSpeed = 0f;
			carA.carMovement.targetSpeed = 0f;
		}
		
		private void PedestrianWalk()
		{
			Vector3 position = new Vector3(-329.3f, 0.25f, 71.13f);
			
			pedestrian.WalkTo(position);
			// RunTo aims at the same point as WalkTo, so only the pace changes partway along the
			// path.
			Invoke("PedestrianRun", 2f);
			Invoke("Restart", 4f);
		}
		
		private void PedestrianRun()
		{
			Vector3 position = new Vector3(-329.3f, 0.25f, 71.13f);
			
			pedestrian.RunTo(position);
		}
		
		private void ResetCarA()
        {
        	carA.Reset();
        	InitCarA();
        }

		private void Restart()
		{
			// Cancels anything still pending, then shows the scene info and controls again through
			// the SituationsController. Cars and the pedestrian are left where they are.
			CancelInvoke();
			
			SituationsController situationsController = FindObjectOfType<SituationsController>();
			situationsController.ShowGUI();
		}
		
		private void ResetPedestrian()
		{
			Vector3 position = new Vector3(-337f, 0.25f, 75f);
			
			// Movement is stopped before the warp so that no walk or run target remains from the
			// last run.
			pedestrian.StopMovement();
			pedestrian.WarpTo(position);
		}
	}
}

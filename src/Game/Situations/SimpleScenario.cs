/*
 * Places a single car at offset 8 on edge 0 of the simple level, moving at 50, with the gameplay
 * camera attached to it. Play unpauses the simulator, and Stop pauses it and warps the car back.
 */
using System.Collections.Generic;
using Game.Core;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class SimpleScenario : SituationScenario
	{
		//==========================================================================================
		// AICar - car
		
		AICar car = null;
	
		public SimpleScenario()
		{
		}
		
		//==========================================================================================
		public override void Init(int cameraMode)
		{
			CoreController.Instance.LoadLevel("ScenarioLevels/Simple");
			CoreController.Instance.simulator.Pause = true;
			
			Edge startEdge= CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(0);
	        // The car is added only here, so Stop depends on Init having run first.
	        car = CoreController.Instance.simulator.AddCar(0, startEdge, 8f, true);
			car.carMovement.SetInstantSpeed(50f/PlayerCar.MsToKmh);
			
			CoreController.Instance.gameplay.requestedCarCameraPoints = car.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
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
		}

		public override void Play()
		{
			CoreController.Instance.simulator.Pause = false;
		}
		
		/// <summary>
		/// Stop adds no car. It warps the existing car back to offset 8 on edge 0 and rebuilds the
		/// camera for it.
		/// </summary>
		public override void Stop()
		{
			CoreController.Instance.simulator.Pause = true;
			
			Edge startEdge = CoreController.Instance.simulator.TrafficModel.Graph.GetEdgeById(0);
			car.WarpTo(startEdge, 8f);
			
			// The camera points are assigned before gameplay.Init(), so the camera is set up for
			// this car.
			CoreController.Instance.gameplay.requestedCarCameraPoints = car.carCameraPoints;
			CoreController.Instance.gameplay.Init();
			CoreController.Instance.gameplay.carController.carCamera.cameraSmoothFollow.Reset();
		}
	}
}

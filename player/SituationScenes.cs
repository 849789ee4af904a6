// Test scenes of the exam converter and the intro camera: `scene DorrotraTestu` runs the exam converter (its readout tells what
// it wrote on the desktop), `scene RotationalCamera` is the city watched by the intro orbit camera until
// Space (its readout tells the car camera's mode, the fly-in and the walking).
using System;
using System.IO;
using Dorrotra;
using Game.Cameras;
using Game.Core;
using Game.TrafficSimulator;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static void RegisterSituationScenes()
		{
			Engine.RegisterScene("DorrotraTestu", DorrotraTestuScene);
			Engine.RegisterScene("RotationalCamera", RotationalCameraScene);
		}

		// The converter reads Resources/Others/testy_vestnik and writes <desktop>/otazky.xml when it starts.
		static void DorrotraTestuScene()
		{
			Persistent();
			Kit.Add<DorrotraTestu>("DorrotraTestu");
			string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "otazky.xml");
			DemoKit.Readout(() =>
			{
				if (!File.Exists(file))
					return "otazky.xml: none";
				string xml = File.ReadAllText(file);
				return "otazky.xml: " + (xml.Split("<Question>").Length - 1) + " questions, " + (xml.Split("correct=\"true\"").Length - 1) + " answers marked correct";
			});
		}

		// The city in its free ride, at first with the simulator alone: the intro camera circles the player's car
		// until Space hands over to the gameplay, whose car camera flies in from the intro camera's pose.
		static void RotationalCameraScene()
		{
			CoreControllerProxy.PresetAsFreeRide();
			CoreControllerProxy.OverrideInitialMode = CoreMode.SimulatorOnly;
			City("city-v-03");
			GameObject intro = Kit.Object("IntroCamera", null, typeof(Camera));
			intro.tag = "MainCamera";
			intro.SetActive(false);
			RotationalCamera orbit = intro.AddComponent<RotationalCamera>();
			DemoKit.When(() => CoreController.Instance && CoreController.Instance.CoreMode == CoreMode.SimulatorOnly && CoreController.Instance.gameplay.preferredPlayerCar, () =>
			{
				orbit.playerCar = CoreController.Instance.gameplay.preferredPlayerCar;
				intro.SetActive(true);
			});
			DemoKit.Readout(() =>
			{
				if (!CoreController.Instance)
					return "";
				Gameplay gameplay = CoreController.Instance.gameplay;
				if (orbit)
					return intro.activeSelf ? "Intro camera circling the car, " + Mathf.RoundToInt(Vector3.Distance(intro.transform.position, orbit.playerCar.transform.position)) + " m away (Space starts)" : "";
				string walking = gameplay.fpsController.gameObject.activeSelf ? "; walking" : gameplay.carController.PlayerCar ? "; driving" : "";
				return "Car camera " + gameplay.carController.carCamera.CarCameraMode + walking;
			}, "DemoCanvas");
		}
	}
}

/*
 * Demo that drives the gameplay GUI and mission controller on timers. At 2 seconds it shows one
 * red-light violation, and at 3 seconds it shows another. Also at 3 seconds it registers a test
 * mission with a start point and three target steps.
 */
using Game.Core;
using UnityEngine;

public class DemoMission : MonoBehaviour
{
	public DemoMission()
	{
	}

	// Use this for initialization
	private void Start()
	{
		// Invoke delays are in seconds, so AddMission and Violation2 are both due at the 3-second
		// mark.
		Invoke("AddMission", 3);
		Invoke("Violation1", 2);
		Invoke("Violation2", 3);
	}

	// Update is called once per frame
	private void Update()
	{
	}

	private void Violation1()
	{
		// Uses a fixed violation type at the world origin, purely to exercise the violation
		// display.
		CoreController.Instance.gameplay.gameplayGUI.DisplayViolation(new TrafficViolation(TrafficViolationType.JizdaNaCervenou, Vector3.zero));
	}

	private void Violation2()
	{
		CoreController.Instance.gameplay.gameplayGUI.DisplayViolation(new TrafficViolation(TrafficViolationType.JizdaNaCervenou, Vector3.zero));
	}

	private void AddMission()
	{
		Debug.Log("Adding mission");

		Mission mission = new Mission(-1, new MissionPoint(new Vector3(-157, 0, 187), MissionPointType.SimpleMissionStart, string.Empty, null), "Nazev mise", "Popis mise", 5000, 1);

		CoreController.Instance.gameplay.missionController.AddMission(mission, true);
		// The steps are appended after the mission has been handed to AddMission. The start point
		// and all three targets share z = 187 and differ only in x (-157, then -220, -100 and 0).
		mission.MissionSteps.Add(new MissionStep(new MissionPoint(new Vector3(-220, 0, 187), MissionPointType.MissionTarget, "Cil 1", null), "Ukol 1", 5, 2));
		mission.MissionSteps.Add(new MissionStep(new MissionPoint(new Vector3(-100, 0, 187), MissionPointType.MissionTarget, "Cil 2", null), "Ukol 2", -1, 1));
		mission.MissionSteps.Add(new MissionStep(new MissionPoint(new Vector3(0, 0, 187), MissionPointType.MissionTarget, "Cil 3", null), "Ukol 3", -1, 1));

	}
}

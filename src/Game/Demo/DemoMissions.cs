namespace Game.Demo
{
	using Game.Core;
	using UnityEngine;

	public class DemoMissions : MonoBehaviour
	{
		// Use this for initialization
		private void Start()
		{
			MissionGenerator missionGenerator = new MissionGenerator();
			// With an empty point list, the generator may return null, which is checked below.
			Mission mission = missionGenerator.GenerateSimpleMission(new System.Collections.Generic.List<Vector3>(), 50);

			if (mission != null)
			{
				Debug.Log(mission.Description);
			}
		}

		// Update is called once per frame
		private void Update()
		{
		}
	}
}

using Game.Core;
using UnityEngine;

public class DemoCullingCube : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Invoke("StartCulling", 5);
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// After 5 seconds, pedestrians farther than 25 units from this object are culled.
	/// </summary>
	private void StartCulling()
	{
		Debug.Log("PEDESTRIANS CULLING STARTED");
		CoreController.Instance.simulator.pedestriansController.CullingRadius = 25f;
		CoreController.Instance.simulator.pedestriansController.CullingTarget = this.transform;
	}
}

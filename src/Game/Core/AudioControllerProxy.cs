/*
 * On Awake, creates the persistent AudioController from its prefab unless one already exists.
 */
using UnityEngine;

namespace Game.Core
{
	public class AudioControllerProxy : MonoBehaviour {
	public AudioController audioControllerPrefab;

	// Use this for initialization
	void Awake () {
		if (AudioController.Instance == null)
		{
			AudioController audioController = GameObject.Instantiate (audioControllerPrefab);
			audioController.name = "AudioController";
		}
	}
}
}

/*
 * Drives a car's engine sound and its companion audio object. EngineStart plays both half a second
 * later through a named Invoke, and stop, pause and resume cancel any pending start, so a late
 * callback cannot restart the sound after the engine was stopped.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class CarAudio : MonoBehaviour
    {
        // This script plays the car engine sound and toggles the car's accompanying audio object.

        public AudioSource engineAudio;
        public GameObject globalAudio;

		public void EngineStart()
		{
			Invoke("EngineStartDelayed", 0.5f);
		}

		public void EngineStop()
		{
			CancelInvoke("EngineStartDelayed");
			engineAudio.Stop();	
            globalAudio.SetActive(false);
        }

		public void EnginePause()
		{
			CancelInvoke("EngineStartDelayed");
			engineAudio.Stop();	
			globalAudio.SetActive(false);
		}

		public void EngineResume()
		{
			CancelInvoke("EngineStartDelayed");
			globalAudio.SetActive(true);
			engineAudio.Play();
		}
		
		void EngineStartDelayed()
		{
			globalAudio.SetActive(true);
			engineAudio.Play();
		}
    }
}

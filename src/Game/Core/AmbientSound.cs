/*
 * Loops an attached AudioSource outside Editor mode and stops it in Editor mode, but only while
 * Settings.AmbientSoundFX is on. AudioController calls UpdateAmbient each frame for every
 * registered instance. When the setting is off, Awake mutes the source and Start stops it.
 */
using UnityEngine;

namespace Game.Core
{
	public class AmbientSound : MonoBehaviour {
	private AudioSource audioSource;

	public void UpdateAmbient()
	{
		if (audioSource != null && Settings.AmbientSoundFX)
		{		
			if (CoreController.Instance.CoreMode == CoreMode.Editor)
			{
				if (audioSource.isPlaying)
					audioSource.Stop ();		
			}
			else
			{
				if (!audioSource.isPlaying)
				{			
					audioSource.loop = true;
					audioSource.Play ();
				}
			}
			
			UpdateAudioPriority ();
		}
	}

	// Use this for initialization
	private void Awake () {
		audioSource = GetComponent<AudioSource>();
		if (!Settings.AmbientSoundFX)
		{
			audioSource.volume = 0.0f;
			audioSource.playOnAwake = false;
		}
	}

	// Use this for initialization
	private void Start () {
		if (!Settings.AmbientSoundFX)
		{
			audioSource.Stop ();
		}
	}
	
	private void UpdateAudioPriority()
	{
		if (AudioController.Listener != null)
		{
			float distant = (AudioController.Listener.position - transform.position).magnitude;
			
			// Distance becomes priority, clamped to 10..255. In Unity a lower value wins, so
			// nearer sources are kept. At 42.7 units the priority is 42, at 3 units it is 10, and
			// at 400 units it is 255.
			int priority = (int)distant;
			
			if (priority < 10)
				priority = 10;
			
			if (priority > 255)
				priority = 255;
			
			audioSource.priority = priority;
		}
	}
}
}

/*
 * Plays an AI car's engine loop and crash sound. Setting Active starts or stops the engine loop.
 * While active, Update ranks both audio sources by distance to the AudioController listener and
 * maps the AICar's ComputedSpeed to engine pitch and volume.
 */
using Game.Core;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class AICarSound : MonoBehaviour
	{
		public AudioSource generalAudio;
		public AudioSource engineAudio;

		public AudioClip crashClip;

		private AICar aiCar;
		private bool isActive = false;
		private float engineAudioFromSpeed = 0.5f;
		private float engineAudioToSpeed = 15.0f;
		private float engineAudioIdlePitch = 0.9f;
		private float engineAudioMaxPitch = 1.5f;
		private float engineAudioIdleVolume = 0.05f;
		private float engineAudioMaxVolume = 0.2f;

		public bool Active {

			// Audio needs to be enabled/disabled after it has been initialized, because of the AudioController
			// need of knowing the  pooled audio

			get { return isActive; }
			set
			{
				// Only a change of value acts, so repeated sets do not restart the engine.
				if (isActive != value)
				{
					if (value)
					{
						Activate();
					}
					else
					{
						Deactivate();
					}
				}
			}
		}

		public void Crashed()
		{
			PlayCrash(0.6f);
		}

		private void Awake()
		{
			aiCar = GetComponent<AICar>();

			engineAudioFromSpeed = 0.5f;
			engineAudioToSpeed = 15.0f;
		}

		private void Update()
		{
			if (isActive)
			{
				UpdateAudioPriority();
				ProcessEngineAudio();
			}
		}

		private void Activate()
		{
			// With sound effects off, isActive stays false, so Active keeps reading false and a
			// later set to true tries again.
			if (Settings.SoundFX)
			{
				isActive = true;

				if (!engineAudio.isPlaying) engineAudio.PlayDelayed(Random.Range(0, 0.1f));
				engineAudio.loop = true;
			}
		}

		private void Deactivate()
		{
			isActive = false;

			if (engineAudio.isPlaying) engineAudio.Stop();
		}

		private void ProcessEngineAudio()
		{
			var speed = aiCar.ComputedSpeed;

			if (speed <= engineAudioFromSpeed)
			{
				engineAudio.pitch = engineAudioIdlePitch;
				engineAudio.volume = engineAudioIdleVolume;
			}
			else if (speed >= engineAudioToSpeed)
			{
				engineAudio.pitch = engineAudioMaxPitch;
				engineAudio.volume = engineAudioMaxVolume;
			}
			else
			{
				// Example: speed 7.75 gives 0.5, so pitch 1.2 and volume 0.125.
				var enginePercent = (speed - engineAudioFromSpeed) / (engineAudioToSpeed - engineAudioFromSpeed);

				engineAudio.pitch = Mathf.Lerp(engineAudioIdlePitch, engineAudioMaxPitch, enginePercent);
				engineAudio.volume = Mathf.Lerp(engineAudioIdleVolume, engineAudioMaxVolume, enginePercent);
			}

			if (!engineAudio.isPlaying) engineAudio.PlayDelayed(Random.Range(0, 0.1f));
			engineAudio.loop = true;
		}

		private void PlayCrash(float crashVolume)
		{
			if (Settings.SoundFX)
			{

				generalAudio.pitch = 0.6f;

				generalAudio.PlayOneShot(crashClip, crashVolume);
			}
		}

		private void UpdateAudioPriority()
		{
			if (AudioController.Listener != null)
			{
				var distanceToListener = (AudioController.Listener.position - transform.position).magnitude;
				// Unity treats lower priority numbers as more important, so nearer cars win. The
				// distance is truncated and held within 10 to 255, e.g. 4.7 m becomes 10.
				int priority = (int)distanceToListener;
				if (priority < 10) priority = 10;
				if (priority > 255) priority = 255;

				engineAudio.priority = priority;
				generalAudio.priority = priority;
			}
		}
	}
}

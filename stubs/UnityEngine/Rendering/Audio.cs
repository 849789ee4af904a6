// Stand-in for the Unity engine: AudioSource (playing is a flag: a clip plays for its length in game time)
// and AudioClip (a named length of sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float clipLength;

		// A blank clip asset (for the host's builders): one second of sound.
		AudioClip() : this("", 1f)
		{
		}

		// Host-side: a clip of the given length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name ?? "";
			clipLength = Math.Max(0f, length);
		}

		public float length
		{
			get { return clipLength; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		// What is playing now; a copy of a source starts silent, as a new object does.
		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] float delay;
		[NonSerialized] float position;
		[NonSerialized] List<float> oneShots = new List<float>();

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public int priority { get; set; } = 128;

		public bool playOnAwake { get; set; } = true;

		// Playing the main clip (also while waiting out a PlayDelayed delay) or any one-shot.
		public bool isPlaying
		{
			get { return (playing && !paused) || (oneShots != null && oneShots.Count > 0); }
		}

		// A source with playOnAwake starts its clip when it comes alive (and again when re-enabled), as Unity.
		void OnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		void OnDisable()
		{
			Stop();
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		// Starts the clip from the beginning after the delay (seconds); nothing happens without a clip or
		// on a disabled source.
		public void PlayDelayed(float delay)
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			playing = true;
			paused = false;
			this.delay = Math.Max(0f, delay);
			position = 0f;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			if (oneShots == null)
				oneShots = new List<float>();
			oneShots.Add(clip.length);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			delay = 0f;
			position = 0f;
			oneShots?.Clear();
		}

		// Playback advances with the frame's time at the pitch's rate; a clip that is not looping ends
		// after its length. Audio is not slowed by Time.timeScale, as in Unity.
		void Update()
		{
			float dt = Time.unscaledDeltaTime;
			float rate = Math.Abs(pitch);
			if (oneShots != null)
			{
				for (int i = oneShots.Count - 1; i >= 0; i--)
				{
					oneShots[i] -= dt * rate;
					if (oneShots[i] <= 0f)
						oneShots.RemoveAt(i);
				}
			}
			if (!playing || paused)
				return;
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f)
					return;
				dt = -delay;
				delay = 0f;
			}
			if (clip == null)
			{
				playing = false;
				return;
			}
			position += dt * rate;
			float length = clip.length;
			if (position >= length)
			{
				if (loop && length > 0f)
					position %= length;
				else
				{
					playing = false;
					position = 0f;
				}
			}
		}
	}
}

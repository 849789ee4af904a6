// Stand-in for the Unity engine: AudioSource (playing is a flag: a clip plays for its length in game time)
// and AudioClip (a named length of sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioClip : Object
	{
		float clipLength;
		int clipFrequency;
		int clipChannels;

		// A blank clip asset (for the host's builders): one second of mono sound.
		AudioClip() : this("", 1f)
		{
		}

		// Host-side: a clip of the given length in seconds (44.1 kHz mono).
		public AudioClip(string name, float length) : this(name, length, 44100, 1)
		{
		}

		public AudioClip(string name, float length, int frequency, int channels)
		{
			this.name = name ?? "";
			clipLength = Math.Max(0f, length);
			clipFrequency = frequency;
			clipChannels = channels;
		}

		public float length
		{
			get { return clipLength; }
		}

		public int samples
		{
			get { return (int)Math.Round(clipLength * clipFrequency); }
		}

		public int frequency
		{
			get { return clipFrequency; }
		}

		public int channels
		{
			get { return clipChannels; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0f, frequency, channels);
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

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		public bool bypassEffects { get; set; }

		public bool ignoreListenerVolume { get; set; }

		public bool ignoreListenerPause { get; set; }

		public float panStereo { get; set; }

		public float spatialBlend { get; set; }

		public float dopplerLevel { get; set; } = 1f;

		public float spread { get; set; }

		public float minDistance { get; set; } = 1f;

		public float maxDistance { get; set; } = 500f;

		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

		// Playing the main clip (also while waiting out a PlayDelayed delay) or any one-shot.
		public bool isPlaying
		{
			get { return (playing && !paused) || (oneShots != null && oneShots.Count > 0); }
		}

		// The playback position in the clip, in seconds.
		public float time
		{
			get { return position; }
			set { position = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
		}

		public int timeSamples
		{
			get { return clip != null ? (int)(position * clip.frequency) : 0; }
			set { time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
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

		public void Play(ulong delaySamples)
		{
			PlayDelayed(clip != null && clip.frequency > 0 ? (float)delaySamples / clip.frequency : 0f);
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

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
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

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void UnPause()
		{
			paused = false;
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

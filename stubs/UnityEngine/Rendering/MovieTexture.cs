// Stand-in for the Unity engine: MovieTexture (a video texture; playing is a flag that ends after the
// movie's duration in game time, unless it loops).
namespace UnityEngine
{
	public sealed class MovieTexture : Texture
	{
		float movieDuration;
		bool playing;
		bool paused;
		// Game time when the movie would have started had it never paused, while playing.
		float startTime;
		// Seconds played, while paused.
		float pausedAt;

		// A blank movie asset (for the host's builders): 1280x720, ten seconds.
		MovieTexture() : this(1280, 720, 10f)
		{
		}

		// Host-side: a movie of the given size in pixels and length in seconds.
		public MovieTexture(int width, int height, float duration)
		{
			textureWidth = width;
			textureHeight = height;
			movieDuration = duration;
		}

		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
					return false;
				if (!loop && Time.time - startTime >= movieDuration)
				{
					playing = false;
					return false;
				}
				return true;
			}
		}

		public void Play()
		{
			if (playing && paused)
			{
				startTime = Time.time - pausedAt;
				paused = false;
				return;
			}
			if (playing && isPlaying)
				return;
			playing = true;
			paused = false;
			startTime = Time.time;
		}

		// Stops and rewinds.
		public void Stop()
		{
			playing = false;
			paused = false;
			pausedAt = 0f;
		}
	}
}

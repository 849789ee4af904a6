/*
 * Video window that swaps between a movie list and a player. A list entry calls RequestVideoPlay,
 * and PlayVideo hides the list, scales the player to fit and fades the cover in. StopVideo
 * reverses this, and Update carries the cover alpha along the current easing. The back button
 * first stops a playing video and only closes the window when nothing plays.
 */
using UnityEngine;

using UnityEngine.UI;

using Easing;

namespace Game.Core
{
	public class CinemaWindow : MonoBehaviour
	{
		public Image cover;
		public RawImage player;
		public GameObject moviesList;

		private WindowCloseDelegate closeDelegate;

		MovieTexture currentVideo;
		private FloatEasing coverEasing;

		/// <summary>
		/// Must run before CloseWindow, which invokes the stored delegate without a null check.
		/// </summary>
		public void OpenWindow(WindowCloseDelegate closeDelegate)
		{
			this.closeDelegate = closeDelegate;
		}

		public void CloseWindow()
		{
			AudioController.PlayClick();

			if (currentVideo != null)
			{
				StopVideo();
			}

			closeDelegate.Invoke();
			closeDelegate = null;
			
			Fading fading = FindObjectOfType<Fading>();
			
			if (fading != null)
			{
				fading.FadeOut(0);
				fading.FadeIn(0.5f);
			}
		}

		public void BackButtonHandler()
		{
			if (currentVideo != null)
			{
				StopVideo();
			}
			else
			{
				CloseWindow();
			}
		}

		public void VideoClickHandler()
		{
			if (currentVideo != null)
			{
				StopVideo();
			}
		}

		/// <summary>
		/// Requests made while a video plays are ignored, so only one video runs at a time.
		/// </summary>
		public void RequestVideoPlay(MovieTexture video)
		{
			if (currentVideo == null)
			{
				PlayVideo(video);
			}
		}

		private void PlayVideo(MovieTexture video)
		{
			player.gameObject.SetActive(true);
			moviesList.SetActive(false);

			// Fits the video inside the parent rect and keeps its aspect ratio. The smaller of the
			// two ratios wins: a 1280x720 video in an 800x600 parent gives 0.625 and 0.833, so it
			// is sized to 800x450.
			Vector2 coverSize = (player.transform.parent as RectTransform).sizeDelta;

			float width = video.width;
			float height = video.height;
			float changeWidth = coverSize.x / width;
			float changeHeight = coverSize.y / height;

			float change = changeWidth < changeHeight ? changeWidth : changeHeight;
			Vector2 newSizeDelta = new Vector2(width * change, height * change);

			(player.transform as RectTransform).sizeDelta = newSizeDelta;

			currentVideo = video;
			player.texture = currentVideo;
			currentVideo.Play();

			// Fades the cover from its current alpha to opaque over 1 second.
			coverEasing = new FloatEasing(cover.color.a, 1, 1, EasingType.Linear);
		}

		private void StopVideo()
		{
			if (currentVideo != null)
			{
				currentVideo.Stop();
				currentVideo = null;
				player.texture = null;
				player.gameObject.SetActive(false);
			}

			moviesList.SetActive(true);
			// Fades the cover back to transparent from wherever the fade-in stopped.
			coverEasing = new FloatEasing(cover.color.a, 0, 1, EasingType.Linear);
		}

		void Awake()
		{
			player.gameObject.SetActive(false);
			moviesList.SetActive(true);
			cover.color = new Color(1, 1, 1, 0);
		}

		void Update()
		{
			if (coverEasing != null)
			{
				// While Update reports true, the eased alpha is applied; once it reports false,
				// the easing is dropped.
				if (coverEasing.Update())
				{
					cover.color = new Color(1, 1, 1, coverEasing.Value);
				}
				else
				{
					coverEasing = null;
				}
			}
		}

		void OnCancel()
		{
			CloseWindow();
		}
	}
}

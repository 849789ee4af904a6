/*
 * One entry in a scrollable video list: hover handlers brighten its image and text, a click asks
 * an ancestor to play its video, and scroll events go on to the enclosing ScrollRect so the list
 * keeps scrolling under the pointer.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Core
{
	public class CinemaVideoPanel : MonoBehaviour, IScrollHandler
	{
		public Image image;
		public Text text;
		public MovieTexture video;

		private ScrollRect parentScrollRect;

		/// <summary>
		/// The hover tint is reset first; DontRequireReceiver keeps SendMessageUpwards from raising
		/// an error when no object up the hierarchy has RequestVideoPlay.
		/// </summary>
		public void PointerClickHandler()
		{
			PointerOutHandler();
			SendMessageUpwards("RequestVideoPlay", video, SendMessageOptions.DontRequireReceiver);
		}

		public void PointerOverHandler()
		{
			image.color = new Color(1, 1, 1, 1);
			text.color = new Color32(23, 68, 134, 255);
		}

		public void PointerOutHandler()
		{
			image.color = new Color(1, 1, 1, 0.9f);
			text.color = new Color32(43, 88, 154, 255);
		}

		public void OnScroll(PointerEventData eventData)
		{		
			ExecuteEvents.scrollHandler(parentScrollRect, eventData);
		}

		public void Awake()
		{
			// The search starts at the parent, so a ScrollRect on this object itself is skipped.
			parentScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
			image.color = new Color(1, 1, 1, 0.8f);
			text.color = new Color32(43, 88, 154, 255);
		}
	}
}

/*
 * Slides a UI element sideways between its opened position, taken from its anchored position in
 * Awake, and a closed position that is offset on x by a shift. SetOpenedPosition and
 * SetClosedPosition jump there at once and cancel any running animation. AnimateOpen and
 * AnimateClose start an easing from the current anchored position, so an interrupted slide carries
 * on from where it stopped. Update counts down the delay, then applies the eased values each
 * frame.
 */
using UnityEngine;
using Easing;

namespace Game.Menu
{
	/// <summary>
	/// Animated menu button.
	/// </summary>
	public class AnimatedMenuButton : MonoBehaviour
	{
		private Vector2 position;
		private RectTransform rectTransform;
		private Vector2Easing easing;
		
		private float delayCounter;
		private float delayLimit;
	
		#region Interface
		
		public void SetOpenedPosition()
		{
			easing = null;
			rectTransform.anchoredPosition = position;
		}
		
		public void SetClosedPosition(float shift)
		{
			easing = null;
			rectTransform.anchoredPosition = new Vector2(position.x + shift, position.y);
		}
		
		public void AnimateOpen(float delay, float time, EasingType easingType)
		{
			delayLimit = delay;
			delayCounter = 0.0f;
			
			easing = new Vector2Easing(rectTransform.anchoredPosition, position, time, easingType);
		}
		
		public void AnimateClose(float shift, float delay, float time, EasingType easingType)
		{
			delayLimit = delay;
			delayCounter = 0.0f;
			
			Vector2 end = new Vector2(position.x + shift, position.y);
			easing = new Vector2Easing(rectTransform.anchoredPosition, end, time, easingType);
		}
		
		#endregion
		
		#region MonoBehaviour functions
		
		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			position = rectTransform.anchoredPosition;
		}
		
		private void Update()
		{
			if(easing != null)
			{
				// The delay is counted in frame time before the easing advances. For example, a
				// delay of 0.2 at 60 fps waits about 12 frames.
				if(delayCounter < delayLimit)
				{
					delayCounter += Time.deltaTime;
				}
				else if(easing.Update())
				{
					rectTransform.anchoredPosition = easing.Value;
				}
				else
				{
					easing = null;
				}
			}
		}
		
		#endregion
	}
}

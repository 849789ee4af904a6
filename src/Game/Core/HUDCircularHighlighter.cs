/*
 * Pulses a highlight image's alpha between 0 and 1 with linear easings of Time seconds. Active
 * turns an endless pulse on or off. Blink runs a set number of fade-in and fade-out cycles and
 * then stops. Update restarts the easing in the other direction each time one finishes and applies
 * the alpha to the image.
 */
using UnityEngine;

using UnityEngine.UI;
using Easing;

namespace Game.Core
{
	public class HUDCircularHighlighter : MonoBehaviour
	{
		public Image highlight;

		private FloatEasing alphaEasing;
		private bool isActive;
		private float targetAlpha;
		private float time = 0.5f;
		private Color color = new Color(1, 1, 1, 0);
		/// <summary>
		/// Counts completed fade-ins during a Blink.
		/// </summary>
		private int blinkCounter;
		/// <summary>
		/// Number of cycles Blink should run; -1 means pulse until Active is set false.
		/// </summary>
		private int blinkCount;

		public bool Active
		{
			get
			{
				return isActive;
			}
			set
			{
				if (isActive != value)
				{
					blinkCount = -1;

					if (value == true)
					{
						StartHighlight();
					}
					else
					{
						StopHighlight();
					}
				}
			}
		}

		public float Time
		{
			get
			{
				return time;
			}
			set
			{
				time = value;
			}
		}

		/// <summary>
		/// Blink(2): fade in (count 1), fade out, fade in (count 2), fade out, then stop. The check
		/// runs only after a fade-out, so the image always ends transparent.
		/// </summary>
		public void Blink(int count)
		{
			blinkCounter = 0;
			blinkCount = count;
			StartHighlight();
		}

		void Update()
		{
			if (isActive == true)
			{
				if (alphaEasing != null)
				{
					if (alphaEasing.Update() == false)
					{
						if (blinkCount != -1)
						{
							if (targetAlpha == 1)
							{
								blinkCounter++;
							}

							if (targetAlpha == 0 && blinkCounter == blinkCount)
							{
								StopHighlight();
								return;
							}
						}

						// Starts the next fade in the opposite direction from the current alpha.
						RestartEasing();
					}

					color.a = alphaEasing.Value;
				}

				highlight.color = color;
			}
		}

		void Awake()
		{
			highlight.color = color;
		}

		private void RestartEasing()
		{
			// Flips the target, so StartHighlight, which sets 0 first, always begins with a
			// fade-in.
			if (targetAlpha == 0)
			{
				targetAlpha = 1;
			}
			else
			{
				targetAlpha = 0;
			}
			
			alphaEasing = new FloatEasing(color.a, targetAlpha, time, EasingType.Linear);
		}

		private void StartHighlight()
		{
			isActive = true;
			targetAlpha = 0;

			RestartEasing();
		}

		private void StopHighlight()
		{
			isActive = false;
			alphaEasing = null;
			// Alpha is reset to 0 at once rather than faded, and the image is updated here because
			// Update skips it while inactive.
			color.a = 0;
			targetAlpha = 0;
			highlight.color = color;
		}
	}
}

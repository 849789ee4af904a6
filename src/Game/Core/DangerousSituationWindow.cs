/*
 * Info window for a dangerous-situation type that slides its right panel in and out. OpenWindow
 * fills the texts from locale keys built from the type name and selects the continue button. When
 * animated, it eases the panel from x = 700 to 0. CloseWindow eases it back to 700 and calls the
 * close delegate at once. Update hides the object only after the closing slide ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Easing;

namespace Game.Core
{
	public class DangerousSituationWindow : MonoBehaviour
	{
		public Button continueButton;

		public RectTransform rightPanelTransform;

		public Text mainTitle;
		public Text mainText;

		public Text statisticsTitle;
		public Text statisticsText;

		public Text preventionTitle;
		public Text preventionText;

		/// <summary>
		/// Animation phase: 0 while opening, 1 while closing. Update reads it to decide whether to
		/// deactivate the object when the easing ends.
		/// </summary>
		private int state;
		private WindowCloseDelegate closeDelegate;
		private Vector2Easing positionEasing;

		public void OpenWindow(bool animated, bool showCloseButton, DangerousSituationType situationType, WindowCloseDelegate closeDelegate)
		{
			this.closeDelegate = closeDelegate;
			
			gameObject.SetActive(true);
						
			InitTexts(situationType);

			continueButton.gameObject.SetActive(showCloseButton);
			// Clearing the selection first makes EventSystem register the continue button again
			// even if it was already selected.
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(continueButton.gameObject);

			if (animated)
			{
				state = 0;
				// Starts 700 units to the right and slides to the origin over 0.7 seconds.
				rightPanelTransform.anchoredPosition = new Vector2(700, 0);
				positionEasing = new Vector2Easing(rightPanelTransform.anchoredPosition, new Vector2(0, 0), 0.7f, EasingType.OutCubic);
			}
			else
			{
				rightPanelTransform.anchoredPosition = new Vector2(0, 0);
			}
		}

		public void CloseWindow(bool animated)
		{
			// Hidden at once so the button cannot be pressed again during the slide-out.
			continueButton.gameObject.SetActive(false);

			if (animated)
			{
				state = 1;
				positionEasing = new Vector2Easing(rightPanelTransform.anchoredPosition, new Vector2(700, 0), 0.7f, EasingType.OutCubic);
			}
			else
			{
				gameObject.SetActive(false);
				rightPanelTransform.anchoredPosition = new Vector2(700, 0);
			}

			// The delegate is invoked as closing starts, not after the animation. Clearing it
			// makes a second CloseWindow call skip the callback.
			if (closeDelegate != null)
			{
				closeDelegate.Invoke();
				closeDelegate = null;
			}
		}

		void Update()
		{
			if (positionEasing != null)
			{
				if (positionEasing.Update())
				{
					rightPanelTransform.anchoredPosition = positionEasing.Value;
				}
				else
				{
					positionEasing = null;

					if (state == 1)
					{
						gameObject.SetActive(false);
					}
				}
			}
		}

		void OnCancel()
		{
			CloseWindow(true);
		}

		private void InitTexts(DangerousSituationType situationType)
		{
			statisticsTitle.text = Locale.GetString("DangerousSituations.StatisticsTitle");
			preventionTitle.text = Locale.GetString("DangerousSituations.PreventionTitle");;
			
			// Keys follow "DangerousSituations.<type name>.<part>", so every enum value needs
			// Name, Info, Statistics and Prevention entries.
			mainTitle.text = Locale.GetString("DangerousSituations." + situationType.ToString() + ".Name");
			mainText.text = Locale.GetString("DangerousSituations." + situationType.ToString() + ".Info");
			statisticsText.text = Locale.GetString("DangerousSituations." + situationType.ToString() + ".Statistics");
			preventionText.text = Locale.GetString("DangerousSituations." + situationType.ToString() + ".Prevention");
		}
	}
}

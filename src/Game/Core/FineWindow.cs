/*
 * Floating amount label shown for a fine or for earnings. Each display call writes the text to two
 * Text components, makes them opaque and starts a 3-second rise of 100 units from DefaultPosition.
 * Update moves the label along that rise and fades it in step, then deactivates the object when
 * the easing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Easing;

namespace Game.Core
{
	public class FineWindow : MonoBehaviour
	{
		public Text fineText;
		public Text fineText2;

		private Vector2Easing positionEasing;
		
		/// <summary>
		/// Start point of every rise; alpha in Update is measured from its y.
		/// </summary>
		private Vector2 defaultPosition = new Vector2(0, 0);

		public Vector2 DefaultPosition
		{
			get
			{
				return defaultPosition;
			}
			set
			{
				defaultPosition = value;
			}
		}

		public void DisplayFine(int fine)
		{
			fineText2.color = new Color(1, 0, 0.7294f, 1);
			gameObject.SetActive(true);
			// A fine of 150 shows as "- 150,-"; earnings of 150 show as "150,-".
			fineText.text = "- " + fine + ",-";
			fineText2.text = fineText.text;
			
			Color color = fineText.color;
			color.a = 1;
			fineText.color = color;
			color = fineText2.color;
			color.a = 1;
			fineText2.color = color;
			
			// The label snaps back to the start point, so a new call during a running rise
			// restarts it from the bottom.
			GetComponent<RectTransform>().anchoredPosition = defaultPosition;
			positionEasing = new Vector2Easing(GetComponent<RectTransform>().anchoredPosition, defaultPosition + new Vector2(0, 100), 3, EasingType.Linear);
		}

		public void DisplayEarnings(int earnings)
		{
			fineText2.color = new Color(0.855f, 1, 0.086f, 1);
			gameObject.SetActive(true);
			fineText.text = earnings + ",-";
			fineText2.text = fineText.text;
			
			Color color = fineText.color;
			color.a = 1;
			fineText.color = color;
			color = fineText2.color;
			color.a = 1;
			fineText2.color = color;
			
			GetComponent<RectTransform>().anchoredPosition = defaultPosition;
			positionEasing = new Vector2Easing(GetComponent<RectTransform>().anchoredPosition, defaultPosition + new Vector2(0, 100), 3, EasingType.Linear);
		}

		void Update()
		{
			if (positionEasing != null)
			{
				if (positionEasing.Update())
				{
					GetComponent<RectTransform>().anchoredPosition = positionEasing.Value;
					Color color = fineText.color;
					// Alpha falls from 1 to 0 over the 100-unit rise: at 25 units up, (100 - 25) /
					// 100 = 0.75.
					color.a = (100 - (positionEasing.Value.y - defaultPosition.y)) / 100;
					fineText.color = color;
					color = fineText2.color;
					// The second text copies the first one's alpha so both fade together.
					color.a = fineText.color.a;
					fineText2.color = color;
				}
				else
				{
					positionEasing = null;
					gameObject.SetActive(false);
				}
			}
		}
	}
}

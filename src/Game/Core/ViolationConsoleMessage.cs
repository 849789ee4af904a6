/*
 * One line of the violations console. Init places it below the rows, sets an icon by violation
 * type and a localised text, and schedules removal after 3 seconds. The console assigns Index to
 * slide the line to its row. RemoveSelf, on that timer or called directly, tells the console
 * before destroying the object so the console can re-lay out the rest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Core
{
	public class ViolationConsoleMessage : MonoBehaviour
	{
		// objekty z editoru
		public Text messageText;
		public Image icon;
		public Sprite priorityIcon;
		public Sprite indicatorsIcon;
		public Sprite speedingIcon;
		public Sprite lightsIcon;
		public Sprite crashIcon;
		public Sprite outOfGraphIcon;

		// cache
		private RectTransform rectTransform;

		// animace
		private Easing.Vector2Easing easing;

		// referencni promene
		private ViolationsConsole console;



		public void Init(ViolationsConsole console, TrafficViolation violation) {
			// Starts at y -30, below the first row at y 30, so the first Index assignment slides
			// it up into view.
			rectTransform.anchoredPosition = new Vector2(0, -30);
			this.console = console;
			UpdateIcon(violation);
			messageText.text = GetMessageText(violation);
			// RemoveSelf is found by name; renaming it breaks the timer.
			Invoke("RemoveSelf", 3.0f);
		}


		public int Index {
			set {
				// Rows sit 50 apart from a base of 30, e.g. index 0 at y 30 and index 2 at y 130.
				// Each assignment restarts the slide from the current position.
				float index = 30 + value * 50;
				easing = new Easing.Vector2Easing(rectTransform.anchoredPosition, new Vector2(0, index), 0.7f, Easing.EasingType.OutCubic);
			}
		}


		public void RemoveSelf()
		{
			// A pending timer is cancelled so a direct call is not followed by a second removal.
			CancelInvoke("RemoveSelf");
			// The console is told first so it drops this entry and renumbers the others before
			// this object goes.
			console.MessageRemoved(this);
			Reset();
			Destroy(this.gameObject);
		}

		public void Reset()
		{
			// CancelConsole calls this before destroying the message, so it no longer refers to
			// the console or animates.
			console = null;
			easing = null;
		}





		void Awake () {
			rectTransform = GetComponent<RectTransform>();
		}
		

		void Update () {
			if (easing != null) {
				if (easing.Update()) {
					rectTransform.anchoredPosition = easing.Value;
				}
				else {
					easing = null;
				}
			}
		}


		private void UpdateIcon(TrafficViolation violation)
		{
			// Hidden first, so a type without a case below shows no icon.
			icon.gameObject.SetActive(false);
			switch (violation.Type) {
			case TrafficViolationType.NedaniPrednostiVJizde:
			case TrafficViolationType.NezastaveniNaStopce:
				icon.sprite = priorityIcon;
				icon.gameObject.SetActive(true);
				break;
			case TrafficViolationType.JizdaMimoJizdniPruh:
				icon.sprite = outOfGraphIcon;
				icon.gameObject.SetActive(true);
				break;
			case TrafficViolationType.JizdaNaCervenou:
				icon.sprite = lightsIcon;
				icon.gameObject.SetActive(true);
				break;
			case TrafficViolationType.ZpusobeniLehkeDopravniNehody:
			case TrafficViolationType.ZpusobeniStredneTezkeDopravniNehody:
			case TrafficViolationType.ZpusobeniTezkeDopravniNehody:
				icon.sprite = crashIcon;
				icon.gameObject.SetActive(true);
				break;
			case TrafficViolationType.NedaniLevehoBlinkru:
			case TrafficViolationType.NedaniPravehoBlinkru:
			case TrafficViolationType.SpatneSignalizovanyPrujezd:
				icon.sprite = indicatorsIcon;
				icon.gameObject.SetActive(true);
				break;
			case TrafficViolationType.VyssiPrekroceniRychlosti:
			case TrafficViolationType.VysokePrekroceniRychlosti:
				icon.sprite = speedingIcon;
				icon.gameObject.SetActive(true);
				break;
			}
		}

		private string GetMessageText(TrafficViolation violation) {
			// Keys take the form TrafficViolation.<type name>; a missing entry shows that key in
			// brackets via Locale.GetString.
			return Locale.GetString("TrafficViolation." + violation.Type.ToString());
		}
	}
}

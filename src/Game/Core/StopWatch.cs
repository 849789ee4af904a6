/*
 * Counts down a time limit on a HUD panel. StartTimer places the panel 77 units above its rest
 * position and slides it down, and the countdown only starts when that slide ends. CancelTimer and
 * Timeout slide it back up, after which the panel is cleared and deactivated. The timeout delegate
 * is called when time reaches zero. Pause freezes the count while the display keeps refreshing.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Game.Core
{
	public class StopWatch : MonoBehaviour
	{
		// objekty z editoru
		public Text minutesText;
		public Text secondsText;
		public GameObject colon;

		// exkomunikace s ostatnimi tridami
		private StopWatchTimeoutDelegate timeoutDelegate;

		// promene pro odpocet casu
		private float time;
		private bool running;
		private bool pause;

		// animacni promene
		private Easing.Vector2Easing positionEasing;
		private int state;	// 0 - spusteno, 1 - zruseno


		public void StartTimer(int time, StopWatchTimeoutDelegate timeoutDelegate)
		{
			this.gameObject.SetActive(true);
			this.timeoutDelegate = timeoutDelegate;
			this.time = time;
			// Counting waits for the slide-in to finish in Update.
			this.running = false;
			this.pause = false;

			DisplayCurrentTime();
			state = 0;
			// Starts at y 77 and eases back to (0, 0) over 0.7 with an OutCubic curve.
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 77);
			positionEasing = new Easing.Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(0, 0), 0.7f, Easing.EasingType.OutCubic);
		}

		public void CancelTimer()
		{
			// A null delegate means no timer is active: never started, already cancelled or timed
			// out. A repeat cancel therefore does nothing.
			if (this.timeoutDelegate == null) return;

			// Digits are cleared at once, before the slide-up begins.
			HideCurrentTime();
			this.running = false;
			this.timeoutDelegate = null;
			this.pause = false;
			state = 1;
			positionEasing = new Easing.Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(0, 77), 0.7f, Easing.EasingType.OutCubic);
		}


		public bool Pause {
			get { return pause; }
			set { this.pause = value; }
		}



		void Awake () {
			HideCurrentTime();
		}

		void Update ()
		{
			if (positionEasing != null)
			{
				if (positionEasing.Update()) {
					GetComponent<RectTransform>().anchoredPosition = positionEasing.Value;
				}
				else {
					positionEasing = null;
					// The state of the slide that just ended decides the next step.
					if (state == 0) {
						running = true;
					}
					else if (state == 1) {
						HideCurrentTime();
						this.gameObject.SetActive(false);
					}
				}
			}

			if (running) 
			{
				if (!pause) {
					// Pause only stops the subtraction; the display below still refreshes each
					// frame.
					time = time - Time.deltaTime;
					if (time <= 0) {
						Timeout();
					}
				}
				DisplayCurrentTime();
			}
		}


		private void Timeout()
		{
			running = false;
			// Clamped to 0 so the display refresh right after shows 0 and 00 rather than a
			// negative value.
			time = 0;
			timeoutDelegate();
			// Cleared after the call so a later CancelTimer sees no active timer.
			timeoutDelegate = null;
			state = 1;
			positionEasing = new Easing.Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(0,77), 0.7f, Easing.EasingType.OutCubic);
		}


		private void DisplayCurrentTime()
		{
			// Rounded up so a partial second still counts, e.g. 61.2 becomes 62, shown as 1 and
			// 02.
			int t = (int)Mathf.Ceil(time);
			int minutes = t / 60;
			int seconds = t - (minutes*60);
			minutesText.text = minutes + "";
			secondsText.text = (seconds < 10 ? ("0" + seconds) : ("" + seconds));
			colon.SetActive(true);
		}

		private void HideCurrentTime()
		{
			minutesText.text = "";
			secondsText.text = "";
			colon.SetActive(false);
		}
	}
}

/*
 * Shows traffic violations as a stack of short messages, and the panel height follows their
 * number. DisplayViolation makes a message from a prefab, adds it and renumbers all rows so the
 * newest sits at index 0. When a message removes itself, MessageRemoved drops it and renumbers the
 * rest. Height changes animate on add and jump at once on removal or on CancelConsole, which
 * destroys every message.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Core
{
	public class ViolationsConsole : MonoBehaviour 
	{
		public ViolationConsoleMessage messagePrefab;

		// seznam prave zobrazenych chybovych hlasek
		private List<ViolationConsoleMessage> messages;

		// cache
		private RectTransform rectTransform;

		// promene animaci
		private Easing.Vector2Easing heightEasing;



		public void DisplayViolation (TrafficViolation violation) 
		{
			// zobrazeni hlasky
			ViolationConsoleMessage message = InstantiateMessage();
			message.Init(this, violation);
			messages.Add(message);

			// posun ostatnich zprav
			for (int i = 0; i < messages.Count; i++) {
				// The newest, last in the list, gets index 0; e.g. with 3 messages, list positions
				// 0, 1, 2 get indices 2, 1, 0.
				messages[i].Index = messages.Count - i - 1;
			}

			// zvetseni konzole
			UpdateConsoleHeight(true);
		}


		public void MessageRemoved (ViolationConsoleMessage message) 
		{
			// zmena seznamu zprav
			messages.Remove(message);

			// posun ostatnich zprav
			for (int i = 0; i < messages.Count; i++) {
				messages[i].Index = messages.Count - i - 1;
			}

			// zmenseni konzole
			UpdateConsoleHeight(false);
		}


		public void CancelConsole () {
			for (int i = 0; i < messages.Count; i++) {
				// Messages are destroyed directly rather than through RemoveSelf, which would call
				// MessageRemoved and change the list during this loop.
				messages[i].Reset();
				Destroy(messages[i].gameObject);
			}
			messages.Clear();
			
			UpdateConsoleHeight(false);
		}
	

		private void Awake () {
			rectTransform = GetComponent<RectTransform>();
			messages = new List<ViolationConsoleMessage>();
			// The prefab is hidden so it only serves as a template; InstantiateMessage activates
			// each copy.
			messagePrefab.gameObject.SetActive(false);
		}

		private void Update () {
			if (heightEasing != null) {
				if (heightEasing.Update()) {
					rectTransform.sizeDelta = heightEasing.Value;
				}
				else {
					heightEasing = null;
				}
			}
		}


		// vytvoreni nove hlasky
		private ViolationConsoleMessage InstantiateMessage () {
			ViolationConsoleMessage instance = Instantiate<ViolationConsoleMessage>(messagePrefab);
			instance.gameObject.SetActive(true);
			instance.name = messagePrefab.name;
			// Passing false keeps the prefab's local layout under the console instead of its world
			// position.
			instance.transform.SetParent(this.transform, false);
			return instance;
		}


		// aktualizace vysky konzole podle poctu zprav
		private void UpdateConsoleHeight (bool animated) 
		{
			// e.g. 0 messages give 20, 1 gives 90 and 3 give 40 + 150 = 190; the width is fixed at
			// 550.
			float height = 20;

			// 1 hlaska
			if (messages.Count == 1) {
				height = 90;
			}

			// 2 a vice hlasek
			if (messages.Count > 1) {
				height = 40 + messages.Count * 50;
			}

			Vector2 newSize = new Vector2(550, height);
			
			if (animated) {
				heightEasing = new Easing.Vector2Easing(rectTransform.sizeDelta, newSize, 0.7f, Easing.EasingType.OutCubic);
			}
			else {
				// Clearing the easing stops a running grow animation from overriding the immediate
				// size.
				heightEasing = null;
				rectTransform.sizeDelta = new Vector2(550, height);
			}
		}
	}
}

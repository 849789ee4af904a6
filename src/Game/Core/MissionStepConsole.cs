using UnityEngine;
using UnityEngine.UI;

namespace Game.Core
{
	/// <summary>
	/// HUD panel with the current mission step's instruction and target. It hides itself 5 seconds
	/// after it is shown; while it is active, GameplayGUI holds back violation messages.
	/// </summary>
	public class MissionStepConsole : MonoBehaviour
	{
		public Text messageText;
		public Text locationText;

		private float displayTime = 5.0f;

		public void ShowMissionStep(MissionStep missionStep)
		{
			// A new step replaces the shown one and restarts the display time.
			CancelInvoke("CancelConsole");
			gameObject.SetActive(true);

			messageText.text = missionStep.Message;
			locationText.text = missionStep.TargetPoint.Description;

			AudioController.PlayMissionStep();
			Invoke("CancelConsole", displayTime);
		}

		/// <summary>
		/// Hides the panel at once; nothing happens when it is not shown.
		/// </summary>
		public void CancelConsole()
		{
			CancelInvoke("CancelConsole");
			gameObject.SetActive(false);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Core
{
	/// <summary>
	/// Shown when a mission fails (its time limit ran out): the mission name and the violations made
	/// during the mission. No reward is paid.
	/// </summary>
	public class MissionFailedWindow : MonoBehaviour
	{
		public Button continueButton;

		public Text missionNameText;
		public Text violationsText;

		private WindowCloseDelegate closeDelegate;

		public void OpenWindow(MissionProgress missionProgress, WindowCloseDelegate closeDelegate)
		{
			gameObject.SetActive(true);
			this.closeDelegate = closeDelegate;

			missionNameText.text = missionProgress.Mission.MissionName;
			MissionCompletedWindow.InitViolationsText(violationsText, missionProgress);

			AudioController.PlayMissionFailed();

			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
		}

		public void CloseWindow()
		{
			AudioController.PlayClick();
			gameObject.SetActive(false);

			if (closeDelegate != null)
			{
				closeDelegate();
				closeDelegate = null;
			}
		}

		public void ContinueButtonHandler()
		{
			CloseWindow();
		}

		/// <summary>
		/// Reached by SendMessage from GameplayGUI when Cancel is pressed.
		/// </summary>
		void OnCancel()
		{
			CloseWindow();
		}
	}
}

using System.Text;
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
			InitViolationsText(missionProgress);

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

		/// <summary>
		/// One line per violation, with its fine when it has one; the text is hidden when the
		/// mission was clean.
		/// </summary>
		private void InitViolationsText(MissionProgress missionProgress)
		{
			StringBuilder text = new StringBuilder();
			foreach (TrafficViolation violation in missionProgress.TrafficViolations)
			{
				text.Append(Locale.GetString("TrafficViolation." + violation.Type.ToString()));
				if (violation.Fine > 0)
					text.Append(" (- " + violation.Fine + ",-)");
				text.AppendLine();
			}
			violationsText.text = text.ToString();
			violationsText.gameObject.SetActive(missionProgress.TrafficViolations.Count > 0);
		}
	}
}

using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Core
{
	/// <summary>
	/// Shown when the last step of a mission is reached: the mission name, the reward (already added
	/// to the account), the new account balance and the violations made during the mission.
	/// </summary>
	public class MissionCompletedWindow : MonoBehaviour
	{
		public Button continueButton;

		public Text missionNameText;
		public Text rewardText;
		public Text accountText;
		public Text violationsText;

		private WindowCloseDelegate closeDelegate;

		public void OpenWindow(MissionProgress missionProgress, WindowCloseDelegate closeDelegate)
		{
			gameObject.SetActive(true);
			this.closeDelegate = closeDelegate;

			missionNameText.text = missionProgress.Mission.MissionName;
			rewardText.text = missionProgress.Mission.Reward + ",-";
			accountText.text = User.UserManager.Instance.UserProfile.Score + ",-";
			InitViolationsText(violationsText, missionProgress);

			AudioController.PlayMissionSuccessful();

			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
		}

		/// <summary>
		/// The close delegate restores the game first; then the core event tells the listeners
		/// (the tutorial waits for it) that the window is gone.
		/// </summary>
		public void CloseWindow()
		{
			AudioController.PlayClick();
			gameObject.SetActive(false);

			if (closeDelegate != null)
			{
				closeDelegate();
				closeDelegate = null;
			}

			CoreController.Instance.DispatchEvent(CoreEvent.MissionAccomplishedWindowClosed);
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
		/// mission was clean. The failed window shows its violations the same way.
		/// </summary>
		internal static void InitViolationsText(Text violationsText, MissionProgress missionProgress)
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

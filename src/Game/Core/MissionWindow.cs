using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Core
{
	/// <summary>
	/// Mission objective offered at a mission start: name, description, first target and reward,
	/// with Accept and Decline. The accepted delegate is called once with the answer and then cleared.
	/// </summary>
	public class MissionWindow : MonoBehaviour
	{
		public Button acceptButton;
		public Button declineButton;

		public Text missionNameText;
		public Text missionDescriptionText;
		public Text locationText;
		public Text rewardText;

		private MissionAcceptedDelegate acceptedDelegate;

		/// <summary>
		/// A null mission (a start point that no available mission owns) shows empty texts and only
		/// Decline, so the window can still be closed.
		/// </summary>
		public void OpenWindow(Mission mission, MissionAcceptedDelegate acceptedDelegate)
		{
			gameObject.SetActive(true);
			this.acceptedDelegate = acceptedDelegate;

			InitTexts(mission);
			acceptButton.gameObject.SetActive(mission != null);

			AudioController.PlayMissionWindow();

			// Accept gets the default focus when there is something to accept.
			Button firstSelected = mission != null ? acceptButton : declineButton;
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(firstSelected.gameObject);
		}

		public void AcceptButtonHandler()
		{
			CloseWindow(true);
		}

		public void DeclineButtonHandler()
		{
			CloseWindow(false);
		}

		public void CloseWindow(bool accepted)
		{
			AudioController.PlayClick();
			gameObject.SetActive(false);

			if (acceptedDelegate != null)
			{
				MissionAcceptedDelegate callback = acceptedDelegate;
				acceptedDelegate = null;
				callback(accepted);
			}
		}

		/// <summary>
		/// Reached by SendMessage from GameplayGUI when Cancel is pressed: Cancel declines.
		/// </summary>
		void OnCancel()
		{
			CloseWindow(false);
		}

		private void InitTexts(Mission mission)
		{
			if (mission == null)
			{
				missionNameText.text = string.Empty;
				missionDescriptionText.text = string.Empty;
				locationText.text = string.Empty;
				rewardText.text = string.Empty;
				return;
			}

			missionNameText.text = mission.MissionName;
			missionDescriptionText.text = mission.Description;
			// The first step's target, as the menu shows the current step's target.
			locationText.text = mission.MissionSteps.Count > 0 ? mission.MissionSteps[0].TargetPoint.Description : string.Empty;
			rewardText.text = mission.Reward + ",-";
		}
	}
}

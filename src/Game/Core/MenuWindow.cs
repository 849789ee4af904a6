/*
 * Pause menu panel opened by GameplayGUI.ShowMenu. OpenWindow fills the account and mission texts,
 * selects the first button, syncs the map and stores the caller's close callback. CloseWindow,
 * OnCancel and EndMission run that callback, while EndGame fades out and loads the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Core
{
  public class MenuWindow : MonoBehaviour
  {
    public MenuMap menuMap;
    public Button firstSelectedButton;
    public GameObject logo;
    public GameObject missionLogo;
    public Button cancelMissionButton;
    public GameObject missionObjectives;
    public GameObject generalObjectives;

    public Text accountText;
    public Text missionNameText;
    public Text missionDescriptionText;
    public Text rewardText;
    public Text locationText;
    public Text messageText;

    private WindowCloseDelegate closeDelegate;

    /// <summary>
    /// A null missionProgress shows the general logo and objectives and hides the cancel-mission
    /// button; otherwise the mission variants are shown.
    /// </summary>
    public void OpenWindow(MissionProgress missionProgress, WindowCloseDelegate closeDelegate)
    {
      gameObject.SetActive(true);

      logo.SetActive(missionProgress == null);
      missionLogo.SetActive(missionProgress != null);
      missionObjectives.SetActive(missionProgress != null);
      generalObjectives.SetActive(missionProgress == null);

      cancelMissionButton.gameObject.SetActive(missionProgress != null);

      InitAccountText();
      if (missionProgress != null)
        InitMissionTexts(missionProgress);

      this.closeDelegate = closeDelegate;
      // Clearing the selection first gives the button a fresh select even if it was still selected
      // from the last opening.
      EventSystem.current.SetSelectedGameObject(null);
      EventSystem.current.SetSelectedGameObject(firstSelectedButton.gameObject);

      menuMap.Target = CoreController.Instance.gameplay.gameplayGUI.minimap.Target;
      menuMap.ForceUpdate();
    }

    public void CloseWindow()
    {
      AudioController.PlayClick();
      gameObject.SetActive(false);
      // Requires a preceding OpenWindow, since the callback is cleared after use.
      closeDelegate();
      closeDelegate = null;
    }

    /// <summary>
    /// Ends the mission with false, then closes so the callback restores the gameplay state.
    /// </summary>
    public void EndMission()
    {
      CoreController.Instance.gameplay.missionController.EndMission(false);
      CloseWindow();
    }

    /// <summary>
    /// Does not call closeDelegate; it hides the panel and loads the main menu after the 1 s fade.
    /// </summary>
    public void EndGame()
    {
      AudioController.PlayClick();
      gameObject.SetActive(false);
      Fading fading = GameObject.FindObjectOfType<Fading>();
      if (fading != null)
        fading.FadeOut(1.0f);

      Invoke("GoToMainMenu", 1.0f);
    }

    private void GoToMainMenu()
    {
      Game.Menu.Loader.LoadLevel("MainMenu", false);
    }

    private void Update()
    {

    }

    /// <summary>
    /// Reached through GameplayGUI's SendMessage when Cancel is pressed.
    /// </summary>
    private void OnCancel()
    {
      CloseWindow();
    }

    private void InitAccountText()
    {
      // Shows the score with a ",-" suffix, so 1500 becomes "1500,-".
      accountText.text = User.UserManager.Instance.UserProfile.Score + ",-";
    }

    private void InitMissionTexts(MissionProgress missionProgress)
    {
      // CurrentStep indexes MissionSteps directly, so it must be within range.
      MissionStep missionStep = missionProgress.Mission.MissionSteps[missionProgress.CurrentStep];
      locationText.text = missionStep.TargetPoint.Description;
      messageText.text = missionStep.Message;

      missionNameText.text = missionProgress.Mission.MissionName;
      missionDescriptionText.text = missionProgress.Mission.Description;
      rewardText.text = missionProgress.Mission.Reward + ",-";
    }
  }
}

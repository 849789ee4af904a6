/*
 * Drives the in-game HUD. Each frame it rescales two canvases to the screen width, spreads the
 * tachometer and minimap apart, refreshes a development position readout, and turns the Cancel
 * button into either opening the menu or cancelling the open window. Most window-opening methods
 * follow one pattern: record and hide the HUD widgets, pause the stopwatch, unlock and auto-hide
 * the cursor, mark the window as focused, then open it with a callback that restores all of that.
 * Focus lives in hasFocus and displayedWindow, which ProcessKeyboardInput reads, and the cursor
 * state from before a window lives in two shared fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Game.Menu;
using Game;

namespace Game.Core
{
  public class GameplayGUI : MonoBehaviour
  {
    /// <summary>
    /// RepositionScalableCanvas sets its scale factor every frame, and the same factor converts the
    /// tachometer and minimap spacing into canvas units.
    /// </summary>
    public Canvas scalableCanvas;
    /// <summary>
    /// RepositionStaticCanvas sets its scale factor every frame, using a width range of its own.
    /// </summary>
    public Canvas staticCanvas;
    
    public Mirrors mirrors;
    public GameObject crosshair;
    public GameObject positionLabel;
    public Text positionText;

    // Gameplay stuff
    public Tachometer tachometer;
    public Minimap minimap;
    public MissionWindow missionWindow;
    public MissionCompletedWindow missionCompletedWindow;
    public MissionFailedWindow missionFailedWindow;
    public MissionStepConsole missionStepConsole;
    public StopWatch stopWatch;
    public MenuWindow menuWindow;
    public Button menuButton;
    public ViolationsConsole violationsConsole;
    public DangerousSituationWindow dangerousSituationWindow;
    public FineWindow fineWindow;
    public PopupMessage popupMessage;
    public QuizWindow quizWindow;
    /// <summary>
    /// Template that ShowCinema clones for each showing; the clone is destroyed when the cinema
    /// window closes.
    /// </summary>
    public CinemaWindow cinemaWindowPrefab;

    /// <summary>
    /// Width in screen pixels that the tachometer and minimap are centred within;
    /// RepositionScalableCanvas divides it by the canvas scale to get canvas units.
    /// </summary>
    private float maxTachometrMinimapDistance = 1400.0f;
    /// <summary>
    /// The scalable canvas scale is interpolated linearly between these widths, from minScaleFactor
    /// up to maxScaleFactor, and stays at maxScaleFactor at or above the upper width.
    /// </summary>
    private float scaleMaxScreenWidth = 1400.0f;
    private float scaleMinScreenWidth = 600.0f;
    private float maxScaleFactor = 0.7f;
    private float minScaleFactor = 0.3f;

    /// <summary>
    /// The static canvas uses the same interpolation, over 700 to 1400 px and scales 0.4 to 0.8.
    /// </summary>
    private float staticCanvasScaleMaxScreenWidth = 1400.0f;
    private float staticCanvasScaleMinScreenWidth = 700.0f;
    private float staticCanvasMaxScaleFactor = 0.8f;
    private float staticCanvasMinScaleFactor = 0.4f;

    /// <summary>
    /// Stays true for 0.1 s after a window closes (see DeactivateFocus), so it can read true while
    /// IsWindowsDisplayed reads false.
    /// </summary>
    public bool HasFocus
    {
      get
      {
        return hasFocus;
      }
    }

    /// <summary>
    /// True from ActivateFocus until a close callback calls DeactivateFocus.
    /// </summary>
    public bool IsWindowsDisplayed
    {
      get
      {
        return displayedWindow != null;
      }
    }

    /// <summary>
    /// Reads the GameObject's own active flag; the window-opening methods read it before hiding the
    /// widget so their callbacks can put back the earlier value.
    /// </summary>
    public bool TachometerEnabled
    {
      get
      {
        return tachometer.gameObject.activeSelf;
      }
      set
      {
        tachometer.gameObject.SetActive(value);
      }
    }

    public bool MinimapEnabled
    {
      get
      {
        return minimap.gameObject.activeSelf;
      }
      set
      {
        minimap.gameObject.SetActive(value);
      }
    }

    /// <summary>
    /// Set by ActivateFocus and cleared only by the delayed ResetFocus.
    /// </summary>
    private bool hasFocus = false;
    /// <summary>
    /// Window that receives OnCancel when Cancel is pressed; null between windows.
    /// </summary>
    private GameObject displayedWindow = null;
    /// <summary>
    /// Cursor state from before the most recently opened window; each window-opening method
    /// overwrites these, and its close callback writes them back to CursorController.
    /// </summary>
    private bool cursorLocked;
    private CursorType cursorType;

    public void DisplayFine(int fine)
    {
      fineWindow.DisplayFine(fine);
    }

    /// <summary>
    /// Pauses the simulator and stopwatch, hides the menu button, minimap and tachometer, then
    /// shows a fresh clone of the cinema prefab; on close the clone is destroyed, the cursor and
    /// widgets are restored and the simulator resumes.
    /// </summary>
    public void ShowCinema()
    {
      CoreController.Instance.simulator.PauseSimulator();
      CinemaWindow wnd = GameObject.Instantiate<CinemaWindow>(cinemaWindowPrefab);
      // Copies the prefab name so the clone doesn't carry Unity's "(Clone)" suffix.
      wnd.name = cinemaWindowPrefab.name;

      // The close delegate captures these locals, so each opening restores exactly what it hid.
      bool stateMinimap = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;

      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;
      stopWatch.Pause = true;

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      // ActivateFocus also cancels a pending ResetFocus, so when the crash popup's Yes leads here
      // right after its own DeactivateFocus, hasFocus stays true for the cinema.
      ActivateFocus(wnd.gameObject);
      wnd.OpenWindow(delegate
      {
        GameObject.Destroy(wnd.gameObject);
        wnd = null;

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;

        MinimapEnabled = stateMinimap;
        TachometerEnabled = stateTachometer;

        CoreController.Instance.simulator.ResumeSimulator();

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;
      });
    }

    /// <summary>
    /// Same pause, hide and restore sequence as ShowCinema, but it reuses the scene's quizWindow
    /// instead of cloning one.
    /// </summary>
    public void ShowQuiz()
    {
      CoreController.Instance.simulator.PauseSimulator();

      bool stateMinimap = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;

      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;
      stopWatch.Pause = true;

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      ActivateFocus(quizWindow.gameObject);
      quizWindow.OpenWindow(delegate
      {
        CoreController.Instance.simulator.ResumeSimulator();

        MinimapEnabled = stateMinimap;
        TachometerEnabled = stateTachometer;

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;
      });
    }

    /// <summary>
    /// Opens the completed-mission summary for missionProgress with the same pause and restore
    /// sequence.
    /// </summary>
    public void ShowMissionCompleted(MissionProgress missionProgress)
    {
      CoreController.Instance.simulator.PauseSimulator();

      bool stateMinimap = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;

      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;
      stopWatch.Pause = true;

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      ActivateFocus(missionCompletedWindow.gameObject);
      missionCompletedWindow.OpenWindow(missionProgress, delegate
      {
        CoreController.Instance.simulator.ResumeSimulator();

        MinimapEnabled = stateMinimap;
        TachometerEnabled = stateTachometer;

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;
      });
    }

    /// <summary>
    /// Opens the failed-mission summary for missionProgress with the same pause and restore
    /// sequence.
    /// </summary>
    public void ShowMissionFailed(MissionProgress missionProgress)
    {
      CoreController.Instance.simulator.PauseSimulator();

      bool stateMinimap = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;

      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;

      ActivateFocus(missionFailedWindow.gameObject);
      stopWatch.Pause = true;

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      missionFailedWindow.OpenWindow(missionProgress, delegate
      {
        CoreController.Instance.simulator.ResumeSimulator();

        MinimapEnabled = stateMinimap;
        TachometerEnabled = stateTachometer;

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;
      });
    }

    /// <summary>
    /// Opens the menu for the mission the mission controller currently tracks; MenuWindow treats a
    /// null progress as no active mission.
    /// </summary>
    public void ShowMenu()
    {
      ShowMenu(CoreController.Instance.gameplay.missionController.MissionProgress);
    }

    public void ShowMenu(MissionProgress missionProgress)
    {
      // In the tutorial preset, Cancel offers to leave the tutorial instead of opening the menu,
      // and nothing is paused.
      if (CoreControllerProxy.Preset == "tutorial")
      {
        ShowExitTutorialPopup();
        return;
      }

      CoreController.Instance.simulator.PauseSimulator();

      bool stateMinimap = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;
      // Unlike most windows, the menu also hides the stopwatch object itself and restores its
      // earlier active state on close.
      bool stateStopWatch = stopWatch.gameObject.activeSelf;

      stopWatch.gameObject.SetActive(false);
      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;
      ActivateFocus(menuWindow.gameObject);
      stopWatch.Pause = true;
      // Clears both message consoles before the menu opens; they are not brought back on close.
      missionStepConsole.CancelConsole();
      violationsConsole.CancelConsole();

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      menuWindow.OpenWindow(missionProgress, delegate
      {
        CoreController.Instance.simulator.ResumeSimulator();

        MinimapEnabled = stateMinimap;
        TachometerEnabled = stateTachometer;

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;
        stopWatch.gameObject.SetActive(stateStopWatch);

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;
      });
    }

    /// <summary>
    /// Asks whether to show the crash cinema while the simulator and HUD widgets keep running; does
    /// nothing while the mission window is open.
    /// </summary>
    public void ShowCrashCinemaPopup()
    {
      if (missionWindow.gameObject.activeSelf)
        return;

      ActivateFocus(popupMessage.gameObject);
      menuButton.gameObject.SetActive(false);

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      string title = Locale.GetString("CarCrash.Cinema.Title");
      string msg = Locale.GetString("CarCrash.Cinema.Message");

      popupMessage.ShowYesNo(title, msg, delegate(bool yes)
      {
        menuButton.gameObject.SetActive(true);
        DeactivateFocus();

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;

        // The popup's cleanup has already run, so ShowCinema starts from released focus and a
        // restored cursor, and records that state as its own.
        if (yes)
          ShowCinema();
      });
    }

    /// <summary>
    /// Asks whether to leave the tutorial; only focus, the menu button and the cursor are changed
    /// while the question is up.
    /// </summary>
    public void ShowExitTutorialPopup()
    {
      ActivateFocus(popupMessage.gameObject);
      menuButton.gameObject.SetActive(false);

      string title = Locale.GetString("Tutorial.ExitPopup.Title");
      string msg = Locale.GetString("Tutorial.ExitPopup.Message");

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      popupMessage.ShowYesNo(title, msg, delegate(bool yes)
      {
        menuButton.gameObject.SetActive(true);
        DeactivateFocus();

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;

        // Yes fades out over 1 s, switches the preset to gameplay and loads the city level after
        // the same 1 s; No only closes the popup.
        if (yes)
        {
          Fading fading = GameObject.FindObjectOfType<Fading>();
          if (fading != null)
            fading.FadeOut(1.0f);

          CoreControllerProxy.PresetAsGameplay();

          // Invoke looks LoadCity up by name, so that method must keep its name.
          Invoke("LoadCity", 1.0f);
        }
      });
    }

    /// <summary>
    /// Returns without opening, and without calling acceptedDelegate, while a popup or the
    /// mission-completed window is active.
    /// </summary>
    public void ShowMissionObjective(Mission mission, MissionAcceptedDelegate acceptedDelegate)
    {
      if (popupMessage.gameObject.activeSelf || missionCompletedWindow.gameObject.activeSelf)
        return;

      CoreController.Instance.simulator.PauseSimulator();

      bool state = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;

      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;
      ActivateFocus(missionWindow.gameObject);
      stopWatch.Pause = true;

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      missionWindow.OpenWindow(mission, delegate(bool accepted)
      {
        CoreController.Instance.simulator.ResumeSimulator();

        MinimapEnabled = state;
        TachometerEnabled = stateTachometer;

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;

        // The caller's callback runs after focus, stopwatch and cursor are restored, so it can open
        // another window.
        acceptedDelegate(accepted);
      });
    }

    /// <summary>
    /// Same hide and restore as ShowMenu, including the stopwatch object and both consoles, but the
    /// simulator is not paused; closeDelegate runs after focus and HUD are restored and before the
    /// cursor is.
    /// </summary>
    public void ShowDangerousSituationWindow(DangerousSituationType situationType, WindowCloseDelegate closeDelegate)
    {
      bool stateMinimap = MinimapEnabled;
      bool stateTachometer = TachometerEnabled;
      bool stateStopWatch = stopWatch.gameObject.activeSelf;

      stopWatch.gameObject.SetActive(false);
      menuButton.gameObject.SetActive(false);
      MinimapEnabled = false;
      TachometerEnabled = false;
      ActivateFocus(dangerousSituationWindow.gameObject);
      stopWatch.Pause = true;
      missionStepConsole.CancelConsole();
      violationsConsole.CancelConsole();

      cursorLocked = CursorController.Locked;
      cursorType = CursorController.Type;
      CursorController.Locked = false;
      CursorController.Type = CursorType.AutoHide;

      dangerousSituationWindow.OpenWindow(true, true, situationType, delegate
      {
        MinimapEnabled = stateMinimap;
        TachometerEnabled = stateTachometer;

        menuButton.gameObject.SetActive(true);

        DeactivateFocus();
        stopWatch.Pause = false;
        stopWatch.gameObject.SetActive(stateStopWatch);

        closeDelegate();

        CursorController.Locked = cursorLocked;
        CursorController.Type = cursorType;
      });
    }

    /// <summary>
    /// A new mission step takes over the console area: any violation message is cancelled first,
    /// and DisplayViolation stays silent while the step console is active.
    /// </summary>
    public void ShowMissionStep(MissionStep missionStep)
    {
      violationsConsole.CancelConsole();
      missionStepConsole.ShowMissionStep(missionStep);
    }

    public void DisplayViolation(TrafficViolation violation)
    {
      // do not display violations when displaying mission step info
      if (missionStepConsole.gameObject.activeSelf)
        return;
      violationsConsole.DisplayViolation(violation);
    }

    // Use this for initialization
    void Awake()
    {
      // Starts with every window and the step console hidden; only the menu button and violations
      // console are visible.
      missionWindow.gameObject.SetActive(false);
      missionCompletedWindow.gameObject.SetActive(false);
      missionFailedWindow.gameObject.SetActive(false);
      missionStepConsole.gameObject.SetActive(false);
      stopWatch.gameObject.SetActive(false);
      menuWindow.gameObject.SetActive(false);
      menuButton.gameObject.SetActive(true);
      violationsConsole.gameObject.SetActive(true);
      dangerousSituationWindow.gameObject.SetActive(false);
      popupMessage.gameObject.SetActive(false);
      quizWindow.gameObject.SetActive(false);

      // The position readout is shown in builds with no version info or a development version.
      if (!Version.HasVersion || Version.IsDevel)
      {
        positionLabel.SetActive(true);
      }
      else
      {
        positionLabel.SetActive(false);
      }
    }

    // Update is called once per frame
    void Update()
    {
      UpdatePositionDevelText();

      // Recomputed every frame, so a change in window size takes effect without any resize event.
      RepositionScalableCanvas();
      RepositionStaticCanvas();

      ProcessKeyboardInput();

      // In development builds the readout follows the renderDevelGui switch at runtime, overriding
      // the choice made in Awake.
      if (Version.IsDevel)
      {
        if (!positionLabel.activeSelf && CoreController.Instance.renderDevelGui)
          positionLabel.SetActive(true);
        else if (positionLabel.activeSelf && !CoreController.Instance.renderDevelGui)
          positionLabel.SetActive(false);
      }
    }

    /// <summary>
    /// Shows the player car's ground-plane position, else the on-foot avatar's if that is active in
    /// the hierarchy, else nothing; x and z are rounded, so (123.6, 5, -45.2) reads "124 x -45".
    /// </summary>
    private void UpdatePositionDevelText()
    {
      if (!Version.HasVersion || Version.IsDevel)
      {
        if (CoreController.Instance.gameplay.carController.PlayerCar != null)
        {
          Vector3 pos = CoreController.Instance.gameplay.carController.PlayerCar.transform.position;
          positionText.text = Mathf.RoundToInt(pos.x) + " x " + Mathf.RoundToInt(pos.z);
        }
        else if (CoreController.Instance.gameplay.fpsController.fpsAvatar.gameObject.activeInHierarchy)
        {
          Vector3 pos = CoreController.Instance.gameplay.fpsController.fpsAvatar.transform.position;
          positionText.text = Mathf.RoundToInt(pos.x) + " x " + Mathf.RoundToInt(pos.z);
        }
        else
        {
          positionText.text = string.Empty;
        }
      }
    }

    /// <summary>
    /// Acts only in Gameplay and GameplayWithEditor modes. Cancel opens the menu when no window has
    /// focus and is sent to the open window as OnCancel otherwise. It does nothing for 0.1 s after
    /// a window closes, while hasFocus is still true but displayedWindow is null.
    /// </summary>
    private void ProcessKeyboardInput()
    {
      if (CoreController.Instance.CoreMode != CoreMode.Gameplay && CoreController.Instance.CoreMode != CoreMode.GameplayWithEditor)
        return;

      if (!hasFocus)
      {
        if (Input.GetButtonDown("Cancel"))
        {
          ShowMenu();
        }
      }
      else if (displayedWindow != null)
      {
        if (Input.GetButtonDown("Cancel"))
        {
          // SendMessage calls any OnCancel method on the window's components, such as
          // MenuWindow.OnCancel; windows without one ignore the key.
          displayedWindow.SendMessage("OnCancel", SendMessageOptions.DontRequireReceiver);
        }
      }
    }

    private void RepositionScalableCanvas()
    {
      float scaleFactor = maxScaleFactor;
      if (Screen.width < scaleMaxScreenWidth)
      {
        // Slope is (0.7 - 0.3) / (1400 - 600) = 0.0005 per pixel: at 1000 px the scale is 0.7 -
        // 400 * 0.0005 = 0.5; at 500 px it would be 0.25 and is clamped to 0.3.
        float scaleDelta = (maxScaleFactor - minScaleFactor) / (scaleMaxScreenWidth - scaleMinScreenWidth);
        float diff = (scaleMaxScreenWidth - Screen.width) * scaleDelta;
        scaleFactor = maxScaleFactor - diff;
        if (scaleFactor < minScaleFactor)
          scaleFactor = minScaleFactor;
      }
      scalableCanvas.scaleFactor = scaleFactor;

      // Screen-pixel distances become canvas units by dividing by the scale.
      float tachMinimapDistance = maxTachometrMinimapDistance / scalableCanvas.scaleFactor;

      float scaledWidth = Screen.width / scalableCanvas.scaleFactor;
      float defaultMargin = 50.0f / scalableCanvas.scaleFactor;
      
      float actualMargin = defaultMargin;
      // Centres the 1400 px span. At 1920 px the scale is 0.7, scaledWidth is about 2743 and the
      // span 2000, so the margin is about 371. At 1000 px, scaledWidth 2000 is below the span of
      // 2800, so the default 100 is used.
      if (scaledWidth > tachMinimapDistance)
      {
        actualMargin = (scaledWidth - tachMinimapDistance) / 2;
        if (actualMargin < defaultMargin)
          actualMargin = defaultMargin;
      }

      // The tachometer is offset by -margin and the minimap by +margin horizontally from their
      // anchors.
      tachometer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-actualMargin, 0);
      minimap.GetComponent<RectTransform>().anchoredPosition = new Vector2(actualMargin, 0);
    }

    private void RepositionStaticCanvas()
    {
      float scaleFactor = staticCanvasMaxScaleFactor;
      if (Screen.width < staticCanvasScaleMaxScreenWidth)
      {
        // Same linear scheme with slope 0.4 / 700: 1050 px gives 0.8 - 350 * 0.4 / 700 = 0.6, and
        // anything at or below 700 px gives 0.4.
        float scaleDelta = (staticCanvasMaxScaleFactor - staticCanvasMinScaleFactor) / (staticCanvasScaleMaxScreenWidth - staticCanvasScaleMinScreenWidth);
        float diff = (staticCanvasScaleMaxScreenWidth - Screen.width) * scaleDelta;
        scaleFactor = staticCanvasMaxScaleFactor - diff;
        if (scaleFactor < staticCanvasMinScaleFactor)
          scaleFactor = staticCanvasMinScaleFactor;
      }
      staticCanvas.scaleFactor = scaleFactor;
    }

    /// <summary>
    /// Cancels a pending ResetFocus so that a window opened within 0.1 s of the last close does not
    /// lose its focus.
    /// </summary>
    private void ActivateFocus(GameObject window)
    {
      CancelInvoke("ResetFocus");
      displayedWindow = window;
      hasFocus = true;
    }

    /// <summary>
    /// Clears the window at once but drops hasFocus only after 0.1 s, via Invoke.
    /// </summary>
    private void DeactivateFocus()
    {
      Invoke("ResetFocus", 0.1f);
      displayedWindow = null;
    }

    private void ResetFocus()
    {
      hasFocus = false;
    }

    /// <summary>
    /// Called by name through Invoke from the exit-tutorial popup.
    /// </summary>
    private void LoadCity()
    {
      Game.Menu.Loader.LoadLevel("city-v-03", true);
    }
  }

}

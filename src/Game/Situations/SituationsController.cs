/*
 * Drives the scenario browser. Init hides parts of the gameplay HUD and opens the requested
 * situation. SwitchToScenario releases the current scenario, activates the one mapped to the new
 * type, initialises it with the GUI's camera mode and shows its info window. Play, Stop, Next and
 * Prev forward to the current scenario or move along a fixed chain from CloseDistance to
 * Pedestrian. Scenarios call ShowGUI when a run ends.
 */
using UnityEngine;
using Game.Core;
using Game.TrafficSimulator;
using Game.Traffic;
using Game.Menu;
using UnityEngine.UI;

namespace Game.Situations
{
	public class SituationsController : MonoBehaviour
	{
		/// <summary>
		/// Static, so it can be set before this controller's Init runs. Init opens the scenario of
		/// this type.
		/// </summary>
		public static DangerousSituationType RequestedSituationType = DangerousSituationType.DrivingInTheOpposite;
		
		public SituationsGUI situationsGUI = null;
		
		public SituationScenario simpleScenario = null;
		public SituationScenario closeDistance = null;
		public SituationScenario rightOfWay = null;
		public SituationScenario drivingInTheOpposite = null;
		public SituationScenario overtaking = null;
		public SituationScenario noWinker = null;
		public SituationScenario pedestrian = null;
		
		/// <summary>
		/// Unspecified whenever nothing is loaded. ReleaseCurrentScenario sets it, and
		/// SwitchToScenario then overwrites it.
		/// </summary>
		private DangerousSituationType currentSituationType = DangerousSituationType.Unspecified;
		private SituationScenario currentScenario = null;
		
		public SituationsController()
		{
		}
		//------------------------------------------------------------------------------------------
		public void Init()
		{
			// Releasing first means a repeated Init does not leave the previous scenario active.
			Release();
			
      		CoreController.Instance.gameplay.gameplayGUI.menuButton.gameObject.SetActive(false);
			CoreController.Instance.gameplay.gameplayGUI.MinimapEnabled = false;
			CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = false;
			
			SwitchToScenario(RequestedSituationType);
		}
		
		public void ExitToMainMenu()
		{
			// The fade is optional, but the main menu loads 1 s later either way.
			Fading fading = FindObjectOfType<Fading>();
            
            if (fading != null)
            {
            	fading.FadeOut(1f);
            }
            
            Invoke("LoadMainMenu", 1f);
		}

		/// <summary>
		/// Does nothing when no scenario is loaded. Otherwise it hides the info window and the
		/// browse controls while the scenario runs.
		/// </summary>
		public void PlaySituation()
		{
			if (currentScenario != null)
			{
				currentScenario.Play();
				HideCurrentSituationInfo();
				situationsGUI.SetAsPlaying();
			}
		}

		public void StopSituation()
		{
			if (currentScenario != null)
			{
				currentScenario.Stop();
				// Stopping resets the scenario and brings the info window and controls back.
				ShowGUI();
			}
		}
		
		public void ShowGUI()
		{
			ShowCurrentSituationInfo();
			situationsGUI.SetAsNotPlaying();
		}
		
		public void NextSituation()
		{
			// Moves one step along CloseDistance, RightOfWay, DrivingInTheOpposite, Overtaking,
			// NoWinker, Pedestrian. Pedestrian and any type not listed have no next, so nothing
			// happens.
			switch (currentSituationType)
			{
				case DangerousSituationType.CloseDistance:
					SwitchToScenario(DangerousSituationType.RightOfWay);
					break;
				case DangerousSituationType.RightOfWay:
					SwitchToScenario(DangerousSituationType.DrivingInTheOpposite);
					break;
				case DangerousSituationType.DrivingInTheOpposite:
					SwitchToScenario(DangerousSituationType.Overtaking);
					break;
				case DangerousSituationType.Overtaking:
					SwitchToScenario(DangerousSituationType.NoWinker);
					break;
				case DangerousSituationType.NoWinker:
					SwitchToScenario(DangerousSituationType.Pedestrian);
					break;
			}
		}
		
		public void PrevSituation()
		{
			// The reverse of NextSituation. CloseDistance and any type not listed have no previous
			// step.
			switch (currentSituationType)
			{
				case DangerousSituationType.Pedestrian:
					SwitchToScenario(DangerousSituationType.NoWinker);
					break;
				case DangerousSituationType.NoWinker:
					SwitchToScenario(DangerousSituationType.Overtaking);
					break;
				case DangerousSituationType.Overtaking:
					SwitchToScenario(DangerousSituationType.DrivingInTheOpposite);
					break;
				case DangerousSituationType.DrivingInTheOpposite:
					SwitchToScenario(DangerousSituationType.RightOfWay);
					break;
				case DangerousSituationType.RightOfWay:
					SwitchToScenario(DangerousSituationType.CloseDistance);
					break;
			}
		}
		
		public void Release()
		{
			ReleaseCurrentScenario();
		}

		//------------------------------------------------------------------------------------------
		private void SwitchToScenario(DangerousSituationType situationType)
		{
			// The buttons are disabled at the two ends of the chain. Any other type, including
			// Unspecified, leaves both enabled.
			situationsGUI.prevButton.interactable = situationType != DangerousSituationType.CloseDistance;
			situationsGUI.nextButton.interactable = situationType != DangerousSituationType.Pedestrian;
			
			// Release also resets currentSituationType, so the type is assigned only afterwards.
			ReleaseCurrentScenario();
 
			currentSituationType = situationType;
			currentScenario = SelectScenario(currentSituationType);
			
			if (currentScenario != null)
			{
				// The GameObject is activated before Init, so the scenario's own Invoke timers and
				// Update can run.
				currentScenario.gameObject.SetActive(true);
				currentScenario.Init(situationsGUI.cameraSelection.cameraMode);
			}
			
			situationsGUI.SetAsNotPlaying();
			ShowCurrentSituationInfo();
		}
		
		private void ReleaseCurrentScenario()
		{
			// The type is cleared even when no scenario is loaded.
			currentSituationType = DangerousSituationType.Unspecified;
			
			if (currentScenario != null)
			{
				currentScenario.Release();
				currentScenario.gameObject.SetActive(false);
				currentScenario = null;
			}
		}
		
		private SituationScenario SelectScenario(DangerousSituationType situationType)
		{
			switch (situationType)
			{
				case DangerousSituationType.CloseDistance: return closeDistance;
				case DangerousSituationType.RightOfWay: return rightOfWay;
				case DangerousSituationType.DrivingInTheOpposite: return drivingInTheOpposite;
				case DangerousSituationType.Overtaking: return overtaking;
				case DangerousSituationType.NoWinker: return noWinker;
				case DangerousSituationType.Pedestrian: return pedestrian;
				// Unspecified and any type not listed fall back to the simple scenario.
				default: return simpleScenario;
			}
		}
		
		private void ShowCurrentSituationInfo()
		{
			// The window shows whatever currentSituationType holds at call time, so it is called
			// after the type is set.
			CoreController.Instance.gameplay.gameplayGUI.dangerousSituationWindow.OpenWindow(true, false, currentSituationType, null);
		}
		
		private void HideCurrentSituationInfo()
		{
			CoreController.Instance.gameplay.gameplayGUI.dangerousSituationWindow.CloseWindow(true);
		}

		//------------------------------------------------------------------------------------------
		void Start() 
		{
		}

		void Update()
		{
			
		}
		
		private void LoadMainMenu()
		{
			Loader.LoadLevel("MainMenu", false);
		}
		
		private void CameraModeChanged()
		{
			// Applies the GUI's current camera mode to the loaded scenario. Nothing happens when
			// no scenario is loaded.
			if (currentScenario != null)
			{
				currentScenario.SetCameraMode(situationsGUI.cameraSelection.cameraMode);
			}
		}
	}
}

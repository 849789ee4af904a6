/*
 * One tutorial panel that fades its CanvasGroup in over half a second when shown and out when
 * hidden, deactivating its GameObject once the fade-out ends. When a fade-in completes, the step
 * starts whatever its flags ask for: hiding itself after autoHideDelay, blinking the tachometer or
 * minimap into view, or adding a tutorial mission a second later.
 */
using UnityEngine;
using System.Collections;
using Game.Core;
using Game.Utils;
using Easing;

namespace Game.Tutorial
{
	public class TutorialStep : MonoBehaviour 
	{
		public float autoHideDelay = 0;
		public float delay = 0;

		public KeyCode pressKey;
		public float delayAfterKeyPress = 0;

		public bool showTachometer = false;
		public bool showMinimap = false;
		public bool generateMission = false;

		public bool resetCarOnFinish = false;
		public Transform resetTo;
		
		private bool showing = false;
		private Easing.FloatEasing fadeEasing;
		private CanvasGroup canvasGroup;

		public TutorialStep()
		{
			
		}

		public void Show()
		{
			// An active object counts as already shown, so calling Show during a fade-out does
			// nothing.
			if(gameObject.activeSelf) 
			{
				return;
			}
			
			//activte
			gameObject.SetActive(true);
			
			//configure fading
			showing = true;
			SetAlpha(0);
			fadeEasing = new FloatEasing(0, 1, 0.5f, Easing.EasingType.Linear);
		}
		
		public void Hide()
		{
			if(!gameObject.activeSelf) 
			{
				return;
			}
			
			//configure fading
			showing = false;
			// The fade-out starts from the current alpha, so hiding midway through a fade-in, say
			// at 0.3, runs from 0.3 to 0 over the full 0.5 seconds.
			float alpha = 1;
			if(fadeEasing != null)
			{
				alpha = fadeEasing.Value;
			}
			SetAlpha(alpha);
			fadeEasing = new FloatEasing(alpha, 0, 0.5f, Easing.EasingType.Linear);
		}

		#region Unity

		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}

		void Update()
		{
			if(fadeEasing != null)
			{
				// A false result is taken as the end of the fade; the easing is dropped and the
				// step either deactivates or starts its follow-up actions.
				bool updated = fadeEasing.Update();
				if(updated)
				{
					SetAlpha(fadeEasing.Value);
				}
				else
				{
					fadeEasing = null;
					if(!showing)
					{
						gameObject.SetActive(false);
					}
					else
					{
						if(autoHideDelay > 0)
						{
							Invoke("Hide", autoHideDelay);
						}
						if(showTachometer)
						{
							StartCoroutine(ShowTachometer());
						}
						if(showMinimap)
						{
							StartCoroutine(ShowMinimap());
						}
						if(generateMission)
						{
							Invoke("GenerateMission", 1);
						}
					}
				}
			}
		}

		#endregion

		private void SetAlpha(float alpha)
		{
			canvasGroup.alpha = alpha;
		}

		private IEnumerator ShowTachometer()
		{
			// After two seconds the tachometer toggles on, off, on, off, on at 0.3-second steps,
			// so it blinks twice and stays enabled.
			float blinkTime = 0.3f;
			yield return new WaitForSeconds(2.0f);
			CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = true;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = false;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = true;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = false;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled = true;
		}

		private IEnumerator ShowMinimap()
		{
			// Same blink pattern as ShowTachometer, applied to the minimap.
			float blinkTime = 0.3f;
			yield return new WaitForSeconds(2.0f);
			CoreController.Instance.gameplay.gameplayGUI.MinimapEnabled = true;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.MinimapEnabled = false;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.MinimapEnabled = true;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.MinimapEnabled = false;
			yield return new WaitForSeconds(blinkTime);
			CoreController.Instance.gameplay.gameplayGUI.MinimapEnabled = true;
		}

		private void GenerateMission()
		{
			// Builds a one-step mission from localized texts, with a start point and one target
			// point at fixed world positions, and hands it to the mission controller.
			string missionName = Locale.GetString("Tutorial.Mission.Name");
			string missionDescription = Locale.GetString("Tutorial.Mission.Description");
			string missionStartPointDescription = Locale.GetString("Tutorial.Mission.StartPoint");
			string missionTargetDescription = Locale.GetString("Tutorial.Mission.TargetDescription");

			//start point
			MissionPoint startMissionPoint = new MissionPoint(new Vector3(-184, 0, 140), MissionPointType.SimpleMissionStart, string.Empty, null);


			//mission
			Mission mission = new Mission(-1, startMissionPoint, missionName, missionDescription, 5000, 1);		

			//target point
			MissionPoint targetMissionPoint = new MissionPoint(new Vector3(-75, 0, 56), MissionPointType.MissionTarget, missionStartPointDescription, null);

			mission.MissionSteps.Add(new MissionStep(targetMissionPoint, missionTargetDescription, -1, 1));
			
			CoreController.Instance.gameplay.missionController.AddMission(mission, true);
		}

	}

}

/*
 * Runs the tutorial as a sequence of TutorialStep objects. Each step is shown, then finished after
 * a fixed delay, after a key press, or by an outside call, and the next step follows one second
 * after the previous one hides. Timed calls go through ScheduleInvoke, which records them so Pause
 * can cancel them and Resume can schedule them again. After the last step the screen fades out and
 * the city level is loaded.
 */
using UnityEngine;
using Game.Core;
using Game.Menu;
using Game.Utils;

namespace Game.Tutorial
{
	public class TutorialPanel : MonoBehaviour 
	{
		public TutorialStep[] tutorialSteps;

		private int currentStepIndex = 0;
		private TutorialStep currentStep;
		private string invokeMethod = string.Empty;
		private float invokeTime = 0;
		private bool waitingForKey = false;
		private KeyCode expectedKey;

		public TutorialPanel()
		{

		}

		public void StartTutorial()
		{
			CoreController.Instance.AddEventListener(gameObject);

			// NextStep increments first, so -1 makes the first step index 0.
			currentStepIndex = -1;
			NextStep();
		}

		public void Pause()
		{
			CancelInvoke();
		}

		public void Resume()
		{
			// The call is rescheduled with its full original delay, not the time left when Pause
			// ran.
			if(invokeMethod != string.Empty) ScheduleInvoke(invokeMethod, invokeTime);
		}

		void Update()
		{
			//key press
			if(waitingForKey && Input.GetKeyDown(expectedKey))
			{
				waitingForKey = false;
				if(currentStep.delayAfterKeyPress > 0)
				{
					currentStep.Hide();
					ScheduleInvoke("FinishStep", currentStep.delayAfterKeyPress);
				}
				else
				{
					FinishStep();
				}
			}
		}

		private void MissionAccomplishedWindowClosed()
		{
			CoreController.Instance.RemoveEventListener(gameObject);
			FinishStep();
		}

		private void NextStep()
		{
			invokeMethod = string.Empty;
			waitingForKey = false;
			currentStepIndex++;
			currentStep = null;

			if(currentStepIndex >= tutorialSteps.Length)
			{
				TutorialEnd();
				return;
			}

			//get step
			if(tutorialSteps != null && currentStepIndex < tutorialSteps.Length)
			{
				currentStep = tutorialSteps[currentStepIndex];
			}

			//show step
			if(currentStep != null)
			{
				currentStep.Show();
				
				if(currentStep.delay > 0)
				{
					ScheduleInvoke("FinishStep", currentStep.delay);
				}
				else if(currentStep.pressKey != KeyCode.None)
				{
					waitingForKey = true;
					expectedKey = currentStep.pressKey;
				}
			}
		}

		private void TutorialEnd()
		{
			Fading fading = FindObjectOfType<Fading>();
			if(fading != null)
			{
				fading.FadeOut(1.0f);
			}

			CoreControllerProxy.PresetAsGameplay();
			ScheduleInvoke("LoadCity", 1.0f);
		}

		private void LoadCity()
		{
			Loader.LoadLevel("city-v-03", true);
		}

		private void FinishStep()
		{
			invokeMethod = string.Empty;
			waitingForKey = false;

			if(currentStep != null)
			{
				if(currentStep.resetCarOnFinish)
				{
					Transform to = currentStep.resetTo;
					CoreController.Instance.gameplay.carController.PlayerCar.ResetTo(to.position, to.rotation.eulerAngles.y, true);
				}

				currentStep.Hide();
				ScheduleInvoke("NextStep", 1);
			}
		}

		private void ScheduleInvoke(string method, float time)
		{
			invokeMethod = method;
			invokeTime = time;
			Invoke(method, time);
		}

	}

}

/*
 * Starts the tutorial panel three seconds after Start and, every frame, scales a canvas to the
 * screen width.
 */
using UnityEngine;

namespace Game.Tutorial
{
	public class GameplayTutorial : MonoBehaviour 
	{
		public TutorialPanel tutorialPanel;
		public Canvas staticCanvas;

		private float staticCanvasScaleMaxScreenWidth = 1400;
		private float staticCanvasScaleMinScreenWidth = 700;
		private float staticCanvasMaxScaleFactor = 0.8f;
		private float staticCanvasMinScaleFactor = 0.4f;

		private void Start()
		{
			Invoke("StartTutorial", 3);
		}

		private void StartTutorial()
		{
			tutorialPanel.StartTutorial();
		}

		private void Update()
		{
			RepositionStaticCanvas();
		}

		private void RepositionStaticCanvas()
		{
			// Scale falls linearly from 0.8 at a width of 1400 or more to 0.4 at 700 and below;
			// each pixel under 1400 removes 0.4/700, so a width of 1050 gives 0.8 - 350 * 0.4/700
			// = 0.6.
			float targetScaleFactor = staticCanvasMaxScaleFactor;

			if(Screen.width < staticCanvasScaleMaxScreenWidth)
			{
				float factorStep = (staticCanvasMaxScaleFactor - staticCanvasMinScaleFactor) / (staticCanvasScaleMaxScreenWidth - staticCanvasScaleMinScreenWidth);
				float screenWidthDelta = (staticCanvasScaleMaxScreenWidth - Screen.width);
				float factorNumberOfSteps = screenWidthDelta * factorStep;
				float factor = staticCanvasMaxScaleFactor - factorNumberOfSteps;

				if(factor < staticCanvasMinScaleFactor)
				{
					factor = staticCanvasMinScaleFactor;
				}

				targetScaleFactor = factor;
			}

			staticCanvas.scaleFactor = targetScaleFactor;
		}

	}
}

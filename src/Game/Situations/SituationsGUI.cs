/*
 * Holds the references to the situation browser's canvas and controls. It toggles the controls
 * between playing and not playing, and each frame rescales the canvas to the screen width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Situations
{
	public class SituationsGUI : MonoBehaviour
	{
		public Canvas canvas = null;
		public CameraSelection cameraSelection = null;
		public Button playButton = null;
		public Button prevButton = null;
		public Button nextButton = null;
		
		
		/// <summary>
		/// The scale changes linearly from 0.4 at 700 px wide to 0.8 at 1400 px wide. It is clamped
		/// at 0.4 below that range and fixed at 0.8 at or above it.
		/// </summary>
		private float canvasScaleMaxScreenWidth = 1400f;
		private float canvasScaleMinScreenWidth = 700f;
		
		private float canvasMaxScaleFactor = 0.8f;
		private float canvasMinScaleFactor = 0.4f;
		
		public SituationsGUI()
		{
		}

//------------------------------------------------------------------------------------------
		public void SetAsPlaying()
		{
			// While a run plays, every control is hidden. SetAsNotPlaying shows them all again.
			prevButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(false);
			cameraSelection.gameObject.SetActive(false);
		}
		
		public void SetAsNotPlaying()
		{
			prevButton.gameObject.SetActive(true);
			nextButton.gameObject.SetActive(true);
			playButton.gameObject.SetActive(true);
			cameraSelection.gameObject.SetActive(true);
		}

//------------------------------------------------------------------------------------------
		void Start() 
		{
		}

		void Update()
		{
			RepositionCanvas();
		}
		
		private void RepositionCanvas()
		{
			float factor = canvasMaxScaleFactor;
			
			if (Screen.width < canvasScaleMaxScreenWidth)
			{
					// For example, at a width of 1050, m = 0.4 / 700 and b = 350 × m = 0.2, so
					// factor = 0.8 − 0.2 = 0.6.
					float m = (canvasMaxScaleFactor - canvasMinScaleFactor) / (canvasScaleMaxScreenWidth - canvasScaleMinScreenWidth);
					float b = (canvasScaleMaxScreenWidth - Screen.width) * m;
					
					factor = canvasMaxScaleFactor - b;
					
					if (factor < canvasMinScaleFactor)
					{
						factor = canvasMinScaleFactor;	
					}
			}
			
			canvas.scaleFactor = factor;
		}
	}
}

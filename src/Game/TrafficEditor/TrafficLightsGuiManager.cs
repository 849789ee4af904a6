/*
 * Shows a draggable window listing the scene's LightsController components, each with its status,
 * countdown, frame and a start or stop button, plus Stop All and Start All. The list is a snapshot
 * taken in Show, so controllers created later appear only after the next Show. Show fills the list
 * before setting the active flag, so the window handler never runs with the list unset.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.TrafficSimulator;

namespace Game.TrafficEditor
{
	public class TrafficLightsGuiManager : MonoBehaviour
	{
        Vector2 scrollPosition = Vector2.zero;

        bool editWindowActive;
        Rect editWindowRect;

        List<LightsController> lightsControllers;

		public void Show()
		{
            // Centres a 900 by 600 window; on a 1920 by 1080 screen this gives x = 510 and y =
            // 240.
            editWindowRect = new Rect((Screen.width - 900) * 0.5f, (Screen.height - 600) * 0.5f, 900, 600);

            ReloadLightsControllers();

            editWindowActive = true;
		}
        
		public void Hide()
		{
			editWindowActive = false;
		}

		public bool Visible
		{
			get
			{
                return editWindowActive;
			}
		}

		void OnGUI()
		{
			if(Console.Console.visible == true)
				return;

			if(editWindowActive == true)
			{
				// Storing the returned rect is what lets GUI.DragWindow at the end of the handler
				// move the window.
				editWindowRect = GUI.Window(500, editWindowRect, EditWindowHandler, "Traffic Lights Manager");
			}
		}

        void ReloadLightsControllers()
        {
            LightsController[] assets = GameObject.FindObjectsOfType<LightsController>();

            lightsControllers = new List<LightsController>(assets);
        }

		void EditWindowHandler(int windowId)
		{
			// Labels drawn without an explicit style use the skin's label style, which is this
			// same object, so setting ctStyle.normal.textColor just before a label colours that
			// label.
			GUIStyle ctStyle = GUI.skin.GetStyle("Label");
			ctStyle.alignment = TextAnchor.MiddleLeft;
			ctStyle.normal.textColor = Color.white;

			float realHeight = editWindowRect.height;
			float realWidth = editWindowRect.width;
			// Columns are offsets from contentWidth. With the 900 width, contentWidth is 840, so
			// FRAME is at x 410, COUNTDOWN at 510, STATUS at 610, Stop All at 700 and Start All at
			// 780.
			float contentWidth = realWidth - 60;

			ctStyle.normal.textColor = Color.white;
			GUI.Label(new Rect(20 * 2, 35, contentWidth - 220, 30), "CONTROLLER");
			GUI.Label(new Rect(contentWidth - 115 * 2, 35, 100, 30), "STATUS");
			GUI.Label(new Rect(contentWidth - 165 * 2, 35, 100, 30), "COUNTDOWN");
			GUI.Label(new Rect(contentWidth - 215 * 2, 35, 100, 30), "FRAME");

			if(GUI.Button(new Rect(contentWidth - 70 * 2, 35, 70, 30), "Stop All"))
			{
                for(int i = 0; i < lightsControllers.Count; i ++)
                {
                    lightsControllers[i].StopController();
                }
			}

			if(GUI.Button(new Rect(contentWidth - 30 * 2, 35, 70, 30), "Start All"))
			{
                for(int i = 0; i < lightsControllers.Count; i ++)
                {
                    lightsControllers[i].StartController();
                }
			}

			Rect scrollRect = new Rect(20, 80, realWidth - 20 * 2, realHeight - 20 - 80);
			GUI.Box(scrollRect, string.Empty);

            // Content height grows 35 pixels per controller plus 40 pixels of padding, matching
            // row y = 20 + 35 * i.
            scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition,
				new Rect(0, 0, contentWidth, lightsControllers.Count * 35 + 20 * 2));

			for(int i = 0; i < lightsControllers.Count; i ++)
			{
                LightsController lightsController = lightsControllers[i];

				float cy = 20 + 35 * i;

				string lightsControllerId = "ID " + lightsController.SourceLightsController.Id;

                // The user label is appended in brackets only when it is not the empty string.
                if(lightsController.SourceLightsController.UserLabel != string.Empty)
                {
                    lightsControllerId += " [" + lightsController.SourceLightsController.UserLabel + "]";
                }

                ctStyle.normal.textColor = Color.white;
                GUI.Label(new Rect(20, cy, contentWidth - 220, 30), lightsControllerId);

                if(lightsController.Running == true)
                {
                    ctStyle.normal.textColor = Color.green;
                    GUI.Label(new Rect(contentWidth - 125 * 2, cy, 300, 30), "running");

                    // Floor plus one shows a whole number that stays above zero for a countdown
                    // between 0 and 1: 2.3 shows 3 and 0.4 shows 1.
                    float cd = Mathf.Floor(lightsController.Countdown) + 1;
                    ctStyle.normal.textColor = Color.white;
                    GUI.Label(new Rect(contentWidth - 165 * 2, cy, 100, 30), "" + cd);

                    // The frame index is shown one-based against the model's frame count, so index
                    // 0 of 4 frames shows 1/4.
                    GUI.Label(new Rect(contentWidth - 215 * 2, cy, 100, 30), "" + (lightsController.CurrentFrameIndex + 1) + "/" + lightsController.SourceLightsController.Frames.Count);

                    if(GUI.Button(new Rect(contentWidth - 80 * 2, cy, 70, 30), "Stop"))
                    {
                        lightsController.StopController();
                    }
                }
                else
                {
                    ctStyle.normal.textColor = Color.red;
                    GUI.Label(new Rect(contentWidth - 125 * 2, cy, 300, 30), "stopped");

                    ctStyle.normal.textColor = Color.white;
                    GUI.Label(new Rect(contentWidth - 165 * 2, cy, 100, 30), "N/A");
                    GUI.Label(new Rect(contentWidth - 215 * 2, cy, 100, 30), "N/A");

                    if(GUI.Button(new Rect(contentWidth - 40 * 2, cy, 70, 30), "Start"))
                    {
                        lightsController.StartController();
                    }
                }
			}

			GUI.EndScrollView();

			GUI.DragWindow();
		}
	}
}

/*
 * Shows an immediate-mode window for one traffic lights object, with its current state, buttons
 * that set the state directly and buttons that call its transition methods. SetTrafficLights opens
 * the window for a new target and ResetTrafficLights closes it. Nothing is drawn while the console
 * is visible.
 */
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.TrafficEditor
{
	public class TrafficLightsGuiEditor : MonoBehaviour
	{
        TrafficLights sourceTrafficLights;

        bool editWindowActive;
		Rect editWindowRect;

		public void SetTrafficLights(TrafficLights sourceTrafficLights)
		{
            ResetTrafficLights();

            this.sourceTrafficLights = sourceTrafficLights;

            editWindowActive = true;
		}

		public void ResetTrafficLights()
		{
			editWindowActive = false;
		}

		void OnGUI()
		{
			if(Console.Console.visible == true)
				return;

			if(editWindowActive == true)
			{
				// The rect is recomputed every frame and the GUI.Window result is discarded, so
				// the 300 by 600 window stays pinned 10 pixels from the top and right edges.
				editWindowRect = new Rect(Screen.width - 310, 10, 300, 600);
				GUI.Window(300, editWindowRect, EditWindowHandler, "Traffic Lights (" + sourceTrafficLights.id + ")");
			}
		}

		void EditWindowHandler(int windowId)
		{
			// Rows step 40 pixels. The six direct-state buttons sit at y = 115 to 315
			// (contentIndex 0 to 5), the section label at 135 + 40 * 6 = 375, and the four
			// transition buttons at 415, 455, 495 and 535, all inside the 600-pixel window.
			int contentIndex = 0;
			float realWidth = editWindowRect.width;
			float contentWidth = realWidth - 40;

			GUIStyle ctStyle = GUI.skin.GetStyle("Label");
			ctStyle.alignment = TextAnchor.MiddleLeft;
			ctStyle.normal.textColor = Color.white;

			GUI.Label(new Rect(20, 35, contentWidth, 30), "State: " + sourceTrafficLights.State.ToString(), ctStyle);

			ctStyle.alignment = TextAnchor.MiddleCenter;
			GUI.Label(new Rect(20, 75, contentWidth, 30), "Direct State Change", ctStyle);

			if(GUI.Button(new Rect(20, 115 + 40 * contentIndex, contentWidth, 30), "Turned Off"))
			{
				sourceTrafficLights.State = TrafficLightsState.TurnedOff;
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 115 + 40 * contentIndex, contentWidth, 30), "Flashing Orange"))
			{
				sourceTrafficLights.State = TrafficLightsState.FlashingOrange;
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 115 + 40 * contentIndex, contentWidth, 30), "Red"))
			{
				sourceTrafficLights.State = TrafficLightsState.Red;
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 115 + 40 * contentIndex, contentWidth, 30), "Orange Red"))
			{
				sourceTrafficLights.State = TrafficLightsState.OrangeRed;
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 115 + 40 * contentIndex, contentWidth, 30), "Green"))
			{
				sourceTrafficLights.State = TrafficLightsState.Green;
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 115 + 40 * contentIndex, contentWidth, 30), "Orange"))
			{
				sourceTrafficLights.State = TrafficLightsState.Orange;
			}

			contentIndex ++;

			ctStyle.alignment = TextAnchor.MiddleCenter;
			GUI.Label(new Rect(20, 135 + 40 * contentIndex, contentWidth, 30), "State Transitions", ctStyle);

			contentIndex ++;

			if(GUI.Button(new Rect(20, 135 + 40 * contentIndex, contentWidth, 30), "Go Red"))
			{
				sourceTrafficLights.GoRed();
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 135 + 40 * contentIndex, contentWidth, 30), "Go Green"))
			{
				sourceTrafficLights.GoGreen();
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 135 + 40 * contentIndex, contentWidth, 30), "Flash Orange"))
			{
				sourceTrafficLights.FlashOrange();
			}

			contentIndex ++;

			if(GUI.Button(new Rect(20, 135 + 40 * contentIndex, contentWidth, 30), "Turn Off"))
			{
				sourceTrafficLights.TurnOff();
			}
		}
    }
}

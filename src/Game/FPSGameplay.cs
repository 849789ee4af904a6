/*
 * Leaves first-person play for the editor, either from an on-screen button or the Escape key.
 * Switching shows and unlocks the cursor, deactivates this object and activates the traffic
 * camera's object.
 */
using Game.Cameras;
using Game.Core;
using Game.Console;
using UnityEngine;

namespace Game
{
    public class FPSGameplay : MonoBehaviour
    {
        public GameCameraControl trafficCamera;

        void OnGUI()
        {
            // Hides the Editor button while the console is shown.
            if (Console.Console.visible)
            {
                return;
            }

            // Places a 100 by 30 button 10 pixels from the bottom-left corner.
            if (GUI.Button(new Rect(10, Screen.height - 10 - 30, 100, 30), "Editor"))
            { 
                SwitchToEditor();
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SwitchToEditor();
            }
        }

        void SwitchToEditor()
        {
            CursorController.Type = CursorType.Visible;
            // The cursor is unlocked before this object turns itself off, because no code here
            // runs after the deactivation.
            CursorController.Locked = false;
            gameObject.SetActive(false);
            trafficCamera.gameObject.SetActive(true);
        }
    }
}

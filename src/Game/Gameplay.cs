/*
 * Shows the player car's speed in km/h each frame and offers an Editor button. Pressing the button
 * deactivates this object and activates the traffic camera's object.
 */
using Game.Cameras;
using Game.Core;
using Game.Console;
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class Gameplay : MonoBehaviour
    {
        public PlayerCar playerCar;

        public Text speedText;

        public GameCameraControl trafficCamera;

        void OnGUI()
        {
            // The Editor button is hidden while the console is visible.
            if (Console.Console.visible)
            {
                return;
            }

            if (GUI.Button(new Rect(10, Screen.height - 10 - 30, 100, 30), "Editor"))
            { 
                SwitchToEditor();
            }
        }

        void Update()
        {
            // Taking the absolute value shows reverse speed as positive. The result is converted
            // with PlayerCar.MsToKmh and rounded to a whole number.
            float speed = Mathf.Round(Mathf.Abs(playerCar.ComputedSpeed) * PlayerCar.MsToKmh);
            speedText.text = speed + " km/h";
        }

        void SwitchToEditor()
        {
            gameObject.SetActive(false);
            trafficCamera.gameObject.SetActive(true);
        }
    }
}

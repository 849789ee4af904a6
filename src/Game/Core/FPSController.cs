/*
 * Places the first-person avatar beside a player car and switches the cursor and crosshair for
 * first-person mode. The activated flag makes repeated Activate or Deactivate calls do nothing.
 */
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.Core
{
    public class FPSController : MonoBehaviour
    {
        public FPSAvatar fpsAvatar;

        private bool activated;

        public void Activate(PlayerCar playerCar)
        {
            if (!activated)
            {
                activated = true;
                CursorController.Type = CursorType.Hidden;
                CursorController.Locked = true;
                Vector3 position = playerCar.transform.position;
                // Puts the avatar 2 units to the car's left and 1.2 units up.
                position -= playerCar.transform.right * 2.0F;
                position.y += 1.20F;
                fpsAvatar.transform.position = position;
                Quaternion rotation = playerCar.transform.rotation;
                Vector3 eulerAngles = rotation.eulerAngles;
                eulerAngles.x = 0;
                // Keeping only the yaw and adding 90 degrees turns the avatar toward the car's
                // right, that is, toward the car, and keeps it upright even if the car is tilted.
                eulerAngles.y += 90;
                eulerAngles.z = 0;
                rotation.eulerAngles = eulerAngles;
                fpsAvatar.transform.rotation = rotation;

                CoreController.Instance.gameplay.gameplayGUI.crosshair.SetActive(true);
            }
        }

        public void Deactivate()
        {
            if (activated)
            {
                activated = false;
                // Restores the cursor state that Activate changed.
                CursorController.Type = CursorType.AutoHide;
                CursorController.Locked = false;

                CoreController.Instance.gameplay.gameplayGUI.crosshair.SetActive(false);
            }
        }
    }
}

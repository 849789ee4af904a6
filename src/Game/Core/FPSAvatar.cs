/*
 * First-person avatar whose camera is set up on Awake from the proxy flags and the settings, and
 * which checks keys and mouse clicks each frame. Return enters a player car straight ahead within
 * 2 units. Left-clicking a player car switches to it. Left-clicking an AI car requests that car's
 * camera view with the editor when Left Shift is held, triggers panic braking when B is held, and
 * crashes the car otherwise. CameraPosition and CameraRotation expose the camera's pose.
 */
using UnityEngine;

namespace Game.Core
{
    public class FPSAvatar : MonoBehaviour
    {
        public Camera avatarCamera;

        public Vector3 CameraPosition
        {
            get
            {
                return avatarCamera.transform.position;
            }
        }

        public Quaternion CameraRotation
        {
            get
            {
                return avatarCamera.transform.rotation;
            }
        }

        void Awake()
        {
            if (CoreControllerProxy.DisableBuildings)
            {
              // Clears the Buildings layer's bit in the culling mask, so objects on that layer are
              // not drawn by this camera.
              avatarCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Buildings"));
            }
            if (CoreControllerProxy.DisableOcclusionCulling)
            {
                avatarCamera.useOcclusionCulling = false;
            }
            // Runs after the proxy overrides above.
            Settings.ApplyToCamera(avatarCamera);
        }

        void Update()
        {
            ProcessKeyboardInput();
            ProcessMouseInput();
        }

        private void ProcessKeyboardInput()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                EnterCar();
            }
        }

        private void ProcessMouseInput()
        {
            RaycastHit hitInfo;
            if (Input.GetMouseButtonDown(0))
            {
                // Only colliders on the Car layer are considered.
                if (TrafficEditor.TrafficEditor.MouseNearestIntersectionMask(LayerMask.GetMask("Car"), out hitInfo))
                {
                    TrafficSimulator.AICar aiCar = hitInfo.collider.gameObject.GetComponentInParent<TrafficSimulator.AICar>();
                    TrafficSimulator.PlayerCar playerCar = hitInfo.collider.gameObject.GetComponentInParent<TrafficSimulator.PlayerCar>();
                    // The player car is checked first, so it wins when the hit collider sits under
                    // both components.
                    if (playerCar != null)
                    {
                        // Same three steps as EnterCar: set the preferred car, null any requested
                        // camera points, then switch.
                        CoreController.Instance.gameplay.preferredPlayerCar = playerCar;
                        CoreController.Instance.gameplay.requestedCarCameraPoints = null;
                        CoreController.Instance.gameplay.SwitchToCar();
                    }
                    else if (aiCar != null)
                    {
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            // The order is: request the camera points, switch to gameplay with the
                            // editor, then deactivate the first-person controller and hide its
                            // object.
                            CoreController.Instance.gameplay.requestedCarCameraPoints = aiCar.carCameraPoints;
                            CoreController.Instance.ActivateGameplayWithEditor();
                            CoreController.Instance.gameplay.fpsController.Deactivate();
                            CoreController.Instance.gameplay.fpsController.gameObject.SetActive(false);
                        }
                        else if (Input.GetKey(KeyCode.B))
                        {
                            aiCar.DoPanicBreaking();
                        }
                        else
                        {
                            aiCar.Crash();
                        }
                    }
                }
            }
        }

        private void EnterCar()
        {
            Ray ray = new Ray(avatarCamera.transform.position, avatarCamera.transform.forward);
            RaycastHit hit;
            // The reach is 2.0 units, along the camera's forward direction from its position.
            if (Physics.Raycast(ray, out hit, 2.0F))
            {
                TrafficSimulator.PlayerCar playerCar = hit.collider.gameObject.GetComponentInParent<TrafficSimulator.PlayerCar>();
                if (playerCar != null)
                {
                    CoreController.Instance.gameplay.preferredPlayerCar = playerCar;
                    CoreController.Instance.gameplay.requestedCarCameraPoints = null;
                    CoreController.Instance.gameplay.SwitchToCar();
                }
            }
        }
    }
}

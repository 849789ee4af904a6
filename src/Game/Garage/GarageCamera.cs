/*
 * Orbits the camera around a target: dragging with the left mouse button changes the yaw and pitch
 * targets, and the scroll wheel changes the distance target, each clamped to its range. Every
 * frame the actual values ease toward those targets and the camera is placed along its own view
 * direction, so it always faces the target. While the pointer is over UI the mouse is ignored,
 * except that a drag already in progress keeps going.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Utils;

namespace Game.Garage {
    public class GarageCamera:MonoBehaviour {
        public Transform target;
        public float mouseSensitivity = 1.0f;
        /// <summary>
        /// True while a drag that began outside the UI is under way; it lets that drag continue
        /// over UI elements.
        /// </summary>
        private bool mouseDown;
        private bool mouseLock;
        private float distance = 6.5f;
        private float targetDistance = 6.5f;
        private float horizontalRotation = 220f;
        private float targetHorizontalRotation = 220f;
        private float verticalRotation = 15f;
        private float targetVerticalRotation = 15f;
        public void PointerUIEnter(BaseEventData data) {
            mouseLock = true;
        }
        public void PointerUIExit(BaseEventData data) {
            mouseLock = false;
        }
        private void Start() {    
        }
        private void Update() {
            ProcessMouseInput();
            // Mathf.Lerp clamps its factor, so above 0.1 seconds per frame the value snaps to its
            // target; at 60 frames per second about a sixth of the remaining gap closes each
            // frame.
            distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * 10f);
            verticalRotation = Mathf.Lerp(verticalRotation, targetVerticalRotation, Time.deltaTime * 10f);
            horizontalRotation = Mathf.Lerp(horizontalRotation, targetHorizontalRotation, Time.deltaTime * 10f);
            transform.rotation = Quaternion.Euler(new Vector3(verticalRotation, horizontalRotation, 0f));
            // Stepping back from the target along forward keeps the target centred whatever the
            // rotation.
            transform.position = target.position - transform.forward * distance;
        }
        private void ProcessMouseInput() {
            // Over UI with no drag running, both rotation and scroll zoom are skipped.
            if (!mouseDown && mouseLock) {
                return;
            }
            if (Input.GetMouseButton(0)) {
                float horizontalAxis = Input.GetAxis("Mouse X") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
                targetHorizontalRotation += horizontalAxis;
                float verticalAxis = Input.GetAxis("Mouse Y") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
                targetVerticalRotation -= verticalAxis;
                // Pitch is kept between 5 and 50 degrees, and the distance below between 4 and
                // 6.5, which is also where it starts.
                if (targetVerticalRotation < 5f) {
                    targetVerticalRotation = 5f;
                }
                if (targetVerticalRotation > 50f) {
                    targetVerticalRotation = 50f;
                }
                mouseDown = true;
            } else {
                mouseDown = false;
            }
            float wheelAxis = Input.GetAxis("Mouse ScrollWheel") * mouseSensitivity * MouseUtils.PlatformSensitivityMultiplier;
            targetDistance -= wheelAxis;
            if (targetDistance < 4f) {
                targetDistance = 4f;
            }
            if (targetDistance > 6.5f) {
                targetDistance = 6.5f;
            }
        }
    }
}

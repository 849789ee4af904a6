/*
 * Drives the gameplay car camera as a scripted cinematic shot of one AI car. StartCamera takes
 * hold of the camera for a car that passes its checks, saves the current camera mode, switches it
 * to Free and places it at the "Position" parameter; it can also set up an eased move to "MoveTo",
 * optionally after a delay. LateUpdate then steps the delay or easing each frame and turns the
 * camera toward the car. StopCamera hands the camera back with the saved mode. The lookedAtCar
 * field records which car holds the camera, and only one car can hold it at a time.
 */
using System.Globalization;
using UnityEngine;
using Game.Core;

namespace Game.TrafficSimulator
{
    public class CinematicCameraScriptController : MonoBehaviour
    {
        /// <summary>
        /// Car that currently holds the camera, or null when the camera is free; StartCamera,
        /// StopCamera and LateUpdate all check it.
        /// </summary>
        private AICar lookedAtCar = null;
        /// <summary>
        /// Camera mode saved when a car first takes the camera; StopCamera restores it.
        /// </summary>
        private CarCameraMode originalCarCameraMode;
        /// <summary>
        /// Active move toward "MoveTo", or null when the camera stays where it was placed.
        /// </summary>
        private Easing.Vector3Easing positionEasing = null;
        /// <summary>
        /// While set, LateUpdate counts delayCounter up to delayTime and does not advance
        /// positionEasing; both are in seconds of Time.deltaTime.
        /// </summary>
        private bool delayLock = false;
        private float delayCounter = 0.0f;
        private float delayTime = 0.0f;

        private void StartCamera(ExecuteScriptOptions options)
        {
            // Calls for the player car, cars with the cinematic camera disabled, wrong core modes
            // or cars the car controller does not control are ignored.
            if (options.IsPlayer)
            {
                return;
            }

            if (!options.AICar.CinematicCameraEnabled)
            {
                return;
            }

            // Activate camera only in correct modes
            if (CoreController.Instance.CoreMode != CoreMode.Gameplay && CoreController.Instance.CoreMode != CoreMode.GameplayWithEditor && CoreController.Instance.CoreMode != CoreMode.Situations)
            {
                return;
            }

            // Do not control this car if not in gameplayCars list
            if (!CoreController.Instance.gameplay.carController.ControlsAICar(options.AICar))
            {
                return;
            }

            // Only one object can look at the car at the time
            if ((lookedAtCar != null) && (lookedAtCar != options.AICar))
            {
                return;
            }

            // The mode is saved only on first takeover, so a second start for the same car does
            // not save Free as the mode to restore.
            if (lookedAtCar == null)
            {
                originalCarCameraMode = CoreController.Instance.gameplay.carController.carCamera.CarCameraMode;
                CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = CarCameraMode.Free;
                lookedAtCar = options.AICar;
            }

            // Set position
            positionEasing = null;
            // A missing or malformed "Position" gives Vector3.zero, so the camera then jumps to
            // the world origin.
            Vector3 position = ParseVector3(options, "Position");
            CoreController.Instance.gameplay.carController.carCamera.transform.position = position;

            // Setup camera easing to move position
            delayLock = false;
            delayCounter = 0.0f;
            delayTime = 0.0f;
            // A move needs both "MoveTo" and "MoveTime"; a MoveTime of zero or less leaves the
            // camera fixed at Position.
            if (options.Parameters.ContainsKey("MoveTo") && options.Parameters.ContainsKey("MoveTime"))
            {
                Vector3 moveTo = ParseVector3(options, "MoveTo");
                float moveTime = float.Parse(options.Parameters["MoveTime"]);
                if (moveTime > 0.0f)
                {
                    float moveDelayTime = 0.0f;
                    if (options.Parameters.ContainsKey("MoveDelay"))
                    {
                        moveDelayTime = float.Parse(options.Parameters["MoveDelay"]);
                    }
                    // For example, MoveDelay 2 keeps the camera at Position for about two seconds
                    // of LateUpdate frames before the easing starts to run.
                    if (moveDelayTime > 0.0f)
                    {
                        // Create delay lock
                        delayLock = true;
                        delayCounter = 0.0f;
                        delayTime = moveDelayTime;
                    }
                    string moveType = "Linear";
                    if (options.Parameters.ContainsKey("MoveType"))
                    {
                        moveType = options.Parameters["MoveType"];
                    }
                    Easing.EasingType easingType = GetEasingTypeFromMoveType(moveType);
                    // The start of the move is the position just set from "Position".
                    Vector3 fromPosition = CoreController.Instance.gameplay.carController.carCamera.transform.position;
                    positionEasing = new Easing.Vector3Easing(fromPosition, moveTo, moveTime, easingType);
                }
            }

        }

        /// <summary>
        /// Restores the camera mode saved at start and releases the car. The same checks as at
        /// start, and the car holding the camera, decide whether a stop is applied.
        /// </summary>
        private void StopCamera(ExecuteScriptOptions options)
        {
            if (options.IsPlayer)
            {
                return;
            }

            if (!options.AICar.CinematicCameraEnabled)
            {
                return;
            }


            // Activate camera only in correct modes
            if (CoreController.Instance.CoreMode != CoreMode.Gameplay && CoreController.Instance.CoreMode != CoreMode.GameplayWithEditor && CoreController.Instance.CoreMode != CoreMode.Situations)
            {
                return;
            }

            // Do not control this car if not in gameplayCars list
            if (!CoreController.Instance.gameplay.carController.ControlsAICar(options.AICar))
            {
                return;
            }

            // Only the car that holds the camera can release it; stops from any other car are
            // ignored.
            if (lookedAtCar != options.AICar)
            {
                return;
            }

            positionEasing = null;
            CoreController.Instance.gameplay.carController.carCamera.CarCameraMode = originalCarCameraMode;
            lookedAtCar = null;
        }

        /// <summary>
        /// Runs after the frame's Update calls, so the camera aims at where the car is after it has
        /// moved this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (lookedAtCar != null)
            {
                // Control is dropped if the core mode leaves the gameplay modes, the car is no
                // longer controlled, or something else has switched the camera out of Free mode.
                bool doCancel = false;

                // Activate camera only in correct modes
                if (CoreController.Instance.CoreMode != CoreMode.Gameplay && CoreController.Instance.CoreMode != CoreMode.GameplayWithEditor && CoreController.Instance.CoreMode != CoreMode.Situations)
                {
                    doCancel = true;
                }

                // Do not control this car if not in gameplayCars list
                if (!CoreController.Instance.gameplay.carController.ControlsAICar(lookedAtCar))
                {
                    doCancel = true;
                }

                // Also one needs to be in Free camera mode
                if (CoreController.Instance.gameplay.carController.carCamera.CarCameraMode != CarCameraMode.Free)
                {
                    doCancel = true;
                }

                if (doCancel)
                {
                    // This path clears the car and the easing but does not restore
                    // originalCarCameraMode.
                    lookedAtCar = null;
                    positionEasing = null;
                }
                else
                {
                    if (delayLock)
                    {
                        delayCounter += Time.deltaTime;
                        if (delayCounter >= delayTime)
                        {
                            delayLock = false;
                            delayCounter = 0.0f;
                            delayTime = 0.0f;
                        }
                    }
                    else
                    {
                        if (positionEasing != null)
                        {
                            // The camera position is written only on frames when the easing's
                            // Update returns true.
                            if (positionEasing.Update())
                            {
                                CoreController.Instance.gameplay.carController.carCamera.transform.position = positionEasing.Value;
                            }
                        }
                    }
                    // The camera aims 1.5 units above the car's transform position.
                    CoreController.Instance.gameplay.carController.carCamera.transform.LookAt(lookedAtCar.transform.position + Vector3.up * 1.5f);
                }
            }
        }

        /// <summary>
        /// Reads "x,y,z" with the invariant culture, so the decimal separator is always a dot:
        /// "1.5,2,-3" gives (1.5, 2, -3). A missing key or a value that does not split into exactly
        /// three parts gives Vector3.zero. A part that is not a number makes float.Parse throw.
        /// </summary>
        private Vector3 ParseVector3(ExecuteScriptOptions options, string key)
        {
            Vector3 result = Vector3.zero;
            if (options.Parameters.ContainsKey(key))
            {
                string[] tokens = options.Parameters[key].Split(',');
                if (tokens.Length == 3)
                {
                    float x = float.Parse(tokens[0], CultureInfo.InvariantCulture);
                    float y = float.Parse(tokens[1], CultureInfo.InvariantCulture);
                    float z = float.Parse(tokens[2], CultureInfo.InvariantCulture);
                    result = new Vector3(x, y, z);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the script's MoveType names to cubic easings; any unrecognised name falls back to
        /// Linear, as does the default "Linear".
        /// </summary>
        private Easing.EasingType GetEasingTypeFromMoveType(string moveType)
        {
            switch (moveType)
            {
                case "Linear":
                    return Easing.EasingType.Linear;
                case "In":
                    return Easing.EasingType.InCubic;
                case "Out":
                    return Easing.EasingType.OutCubic;
                case "InOut":
                    return Easing.EasingType.InOutCubic;
            }
            return Easing.EasingType.Linear;
        }
    }
}

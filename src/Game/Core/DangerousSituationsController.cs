/*
 * Pauses the traffic simulation when a dangerous situation is reported, and shows the scene from
 * an orbiting overhead camera until the player resumes. DangerousSituation stores the cars
 * involved and calls ShowInfo. ShowInfo saves the car camera's mode, pauses the simulator, places
 * cameraAligner over the scene and flies the car camera there. After the fly-in interval,
 * StartCameraOrbiting opens the situation window and highlights the culprit, and Update then turns
 * the aligner and copies its pose onto the car camera each frame. The window's callback, or
 * Resume, runs ResumeGame, which flies the camera back in the saved mode and, after the same
 * interval, resumes the simulator and raises GameResumed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.TrafficSimulator;
using Game.TrafficEditor;
using Game.Menu;

namespace Game.Core
{
    public class DangerousSituationsController : MonoBehaviour
    {
        public static bool DangerousSituationsEnabled = true;
        public static bool ShowSituationInfo = true;

        /// <summary>
        /// Helper transform that holds the target camera pose; the car camera follows it instead of
        /// being moved directly.
        /// </summary>
        public GameObject cameraAligner;
        public DangerousSituationsSetup dangerousSituationsSetup;
        /// <summary>
        /// Orbit speed in degrees per second, since Update multiplies it by Time.deltaTime to get
        /// the angle passed to RotateAround.
        /// </summary>
        public float angularSpeed = 10.00F;

        GameObject carA;
        GameObject carB;
        GameObject culpritCar;
        /// <summary>
        /// Mode captured in ShowInfo so that FlyCameraBackToCar can restore the player's view
        /// afterwards.
        /// </summary>
        CarCameraMode carCameraMode;
        DangerousSituationType situationType;
        /// <summary>
        /// Point the aligner circles: the midpoint of the two cars, or the culprit car's position.
        /// </summary>
        Vector3 orbitingCenter;
        bool cameraOrbiting;

        public event EventHandler<EventArgs> GameResumed;

        void Awake()
        {
            // The setup panel starts hidden; its rows are built later by
            // InitDangerousSituationsSetup.
            dangerousSituationsSetup.gameObject.SetActive(false);
        }

        void Update()
        {
            if (cameraOrbiting)
            {
                float turnAngle = Time.deltaTime * angularSpeed;
                // Rotates around the world up axis through orbitingCenter, so the camera keeps its
                // height while it circles the scene; at the default speed of 10 it completes a
                // full turn in 36 seconds.
                cameraAligner.transform.RotateAround(orbitingCenter, Vector3.up, turnAngle);

                // The aligner's pose is copied onto the car camera every frame while orbiting.
                CoreController.Instance.gameplay.carController.carCamera.transform.position = cameraAligner.transform.position;
                CoreController.Instance.gameplay.carController.carCamera.transform.rotation = cameraAligner.transform.rotation;
            }
        }

        /// <summary>
        /// Returns true only when the situation view was started; false when the gameplay GUI has
        /// focus, the simulator is paused (as it is while a situation's view flies in) or info
        /// display is off, in which case play is not paused.
        /// </summary>
        public bool DangerousSituation(DangerousSituationType type, GameObject carA, GameObject carB, GameObject culpritCar)
        {
            if (CoreController.Instance.gameplay.gameplayGUI.HasFocus || CoreController.Instance.simulator.Pause)
            {
                return false;
            }
            situationType = type;
            
            if (ShowSituationInfo)
            {
                // The cars are kept so that ResumeGame can clear the culprit's highlight later.
                this.carA = carA;
                this.carB = carB;
                this.culpritCar = culpritCar;
                ShowInfo();
                return true;
            }
            return false;
        }

        public void InitDangerousSituationsSetup(List<DangerousSituation> dangerousSituations)
        {
            dangerousSituationsSetup.Init(dangerousSituations);
        }

        public void ReleaseDangerousSituationsSetup()
        {
            dangerousSituationsSetup.Release();
        }

        public void Resume()
        {
            ResumeGame();
        }

        private void ShowInfo()
        {
            this.carCameraMode = CoreController.Instance.gameplay.carController.carCamera.CarCameraMode;

            // The simulator is paused before the fly-in, so further DangerousSituation calls
            // return false until ResumeSimulator runs.
            CoreController.Instance.simulator.PauseSimulator();

            // With both cars present the view frames both of them; otherwise only culpritCar is
            // used, so it must be non-null in that case.
            if (carA != null && carB != null)
            {
                SetSituationView(carB.transform.position, carA.transform.position);
            } else
            {
                SetSituationView(culpritCar.transform.position);
            }

            FlyCameraToSituationView();

            // Orbiting and the window wait until the fly-in interval has passed, so the camera
            // does not start circling in mid-flight.
            Invoke("StartCameraOrbiting", CoreController.Instance.gameplay.carController.carCamera.cameraFlyIn.interval);
        }

        private void ResumeGame()
        {
            this.cameraOrbiting = false;

            // Flies from the aligner's current orbit pose back to the car, using the mode saved in
            // ShowInfo.
            FlyCameraBackToCar();

            // Reads culpritCar before the fields are cleared below, so this must stay ahead of the
            // nulling.
            AICar aiCar = culpritCar.GetComponentInParent<AICar>();
            if (aiCar != null)
            {
                aiCar.Hightlighted = false;
            }
            this.carA = null;
            this.carB = null;
            this.culpritCar = null;

            // The simulator stays paused for the fly-back interval; GameResumed fires only once it
            // restarts.
            Invoke("ResumeSimulator", CoreController.Instance.gameplay.carController.carCamera.cameraFlyIn.interval);
        }

        private void ResumeSimulator()
        {
            CoreController.Instance.simulator.ResumeSimulator();
            OnGameResumed();
        }

        /// <summary>
        /// Places the camera to one side of the line between the cars, at a distance equal to their
        /// separation and a height of four times that, looking at the midpoint. For pointA (0,0,0)
        /// and pointB (10,0,0): roadDir is (10,0,0), center is (5,0,0) and roadSide is (0,0,1), so
        /// the camera sits at (10,40,10) looking at (5,0,0).
        /// </summary>
        private void SetSituationView(Vector3 pointA, Vector3 pointB)
        {
            Vector3 roadDir = pointB - pointA;
            Vector3 center = pointA + roadDir * 0.5F;
            Vector3 roadSide = Vector3.Cross(roadDir, Vector3.up);
            roadSide.Normalize();
            float sitDist = roadDir.magnitude;
            float height = roadDir.magnitude * 4;
            Vector3 targetPosition = pointB + roadSide * sitDist;
            Vector3 cameraPosition = targetPosition + Vector3.up * height;
            this.orbitingCenter = center;
            cameraAligner.transform.position = cameraPosition;
            cameraAligner.transform.LookAt(center);
        }

        /// <summary>
        /// Fixed framing for a single car: the camera sits 3 units along world X and 10 units up
        /// from the point, looking at it.
        /// </summary>
        private void SetSituationView(Vector3 point)
        {
            Vector3 center = point;
            Vector3 roadSide = Vector3.right;
            float height = 10;
            Vector3 targetPosition = point + roadSide * 3;
            Vector3 cameraPosition = targetPosition + Vector3.up * height;
            this.orbitingCenter = center;
            cameraAligner.transform.position = cameraPosition;
            cameraAligner.transform.LookAt(center);
        }

        private void FlyCameraToSituationView()
        {
            CoreController.Instance.gameplay.carController.carCamera.FlyTo(cameraAligner.transform.position, cameraAligner.transform.rotation);
        }

        private void FlyCameraBackToCar()
        {
            CoreController.Instance.gameplay.carController.carCamera.FlyIn(cameraAligner.transform.position, cameraAligner.transform.rotation, carCameraMode);
        }

        private void StartCameraOrbiting()
        {
            // The window's close callback runs ResumeGame, which is the way back to normal play.
            CoreController.Instance.gameplay.gameplayGUI.ShowDangerousSituationWindow(situationType, delegate() { ResumeGame(); });

            // GetComponentInParent finds the AICar even when culpritCar is a child object; a
            // culprit without an AICar gets no highlight.
            AICar aiCar = culpritCar.GetComponentInParent<AICar>();
            if (aiCar != null)
            {
                aiCar.HightlightColor = Color.red;
                aiCar.Hightlighted = true;
            }

            this.cameraOrbiting = true;
        }

        private void OnGameResumed()
        {
            EventHandler<EventArgs> handler = GameResumed;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}

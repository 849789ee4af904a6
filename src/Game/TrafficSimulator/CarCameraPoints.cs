/*
 * Holds camera anchor Transforms for a car, set in the scene: the car centre, the look directions
 * and three mirrors. It contains no logic.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class CarCameraPoints : MonoBehaviour
    {
        public Transform carCenter;
        public Transform driverLook;
        public Transform carFrontLook;
        public Transform carRearLook;

        public Transform leftMirror;
        public Transform rightMirror;
        public Transform backMirror;
    }
}

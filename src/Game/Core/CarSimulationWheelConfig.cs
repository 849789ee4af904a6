/*
 * Holds one wheel's physical setup (mass, damping, suspension travel, force point, spring and
 * damper) and its flags for steering, driving, braking and handbrake. It moves those values
 * between XML text and an EVP.Wheel with its Unity WheelCollider: the numeric values live on the
 * collider and the flags on the wheel. CarSimulationConfig owns four instances and chooses which
 * wheel each one reads from or writes to.
 */
using System.Globalization;
using System.Text;
using System.Xml;
using Game.TrafficSimulator;
using UnityEngine;

namespace Game.Core
{
    public class CarSimulationWheelConfig
    {
        public float mass;
        public float wheelDampingRate;
        public float suspensionDistance;
        public float forceAppPointDistance;
        public float spring;
        public float damper;
        public bool steer;
        public bool drive;
        public bool brake;
        public bool handbrake;

        public CarSimulationWheelConfig()
        {
        }

        public void Deserialize(XmlNode node)
        {
            // All ten elements are required. Floats parse with the invariant culture and flags
            // with bool.Parse, which accepts "True" or "False" in any letter case.
            mass = float.Parse(node.SelectSingleNode("./Mass").InnerText, CultureInfo.InvariantCulture);
            wheelDampingRate = float.Parse(node.SelectSingleNode("./WheelDampingRate").InnerText, CultureInfo.InvariantCulture);
            suspensionDistance = float.Parse(node.SelectSingleNode("./SuspensionDistance").InnerText, CultureInfo.InvariantCulture);
            forceAppPointDistance = float.Parse(node.SelectSingleNode("./ForceAppPointDistance").InnerText, CultureInfo.InvariantCulture);
            spring = float.Parse(node.SelectSingleNode("./Spring").InnerText, CultureInfo.InvariantCulture);
            damper = float.Parse(node.SelectSingleNode("./Damper").InnerText, CultureInfo.InvariantCulture);
            steer = bool.Parse(node.SelectSingleNode("./Steer").InnerText);
            drive = bool.Parse(node.SelectSingleNode("./Drive").InnerText);
            brake = bool.Parse(node.SelectSingleNode("./Brake").InnerText);
            handbrake = bool.Parse(node.SelectSingleNode("./Handbrake").InnerText);
        }

        public void Serialize(StringBuilder xmlText, int leadingSpaces)
        {
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Mass", mass.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "WheelDampingRate", wheelDampingRate.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "SuspensionDistance", suspensionDistance.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "ForceAppPointDistance", forceAppPointDistance.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Spring", spring.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Damper", damper.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            // Flags are written by bool.ToString as "True" or "False", which Deserialize can read
            // back.
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Steer", steer.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Drive", drive.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Brake", brake.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "Handbrake", handbrake.ToString(), leadingSpaces);
        }

        public void InitFromWheel(EVP.Wheel wheel)
        {
            mass = wheel.wheelCollider.mass;
            wheelDampingRate = wheel.wheelCollider.wheelDampingRate;
            suspensionDistance = wheel.wheelCollider.suspensionDistance;
            forceAppPointDistance = wheel.wheelCollider.forceAppPointDistance;
            // suspensionSpring returns a JointSpring struct, so this is a copy. Only its spring
            // and damper are captured, not its targetPosition.
            JointSpring suspension = wheel.wheelCollider.suspensionSpring;
            spring = suspension.spring;
            damper = suspension.damper;
            steer = wheel.steer;
            drive = wheel.drive;
            brake = wheel.brake;
            handbrake = wheel.handbrake;
        }

        public void ApplyToWheel(EVP.Wheel wheel)
        {
            wheel.wheelCollider.mass = mass;
            wheel.wheelCollider.wheelDampingRate = wheelDampingRate;
            wheel.wheelCollider.suspensionDistance = suspensionDistance;
            wheel.wheelCollider.forceAppPointDistance = forceAppPointDistance;
            // Starts from the collider's current JointSpring, so its other fields, such as
            // targetPosition, are kept when spring and damper are replaced.
            JointSpring suspension = wheel.wheelCollider.suspensionSpring;
            suspension.spring = spring;
            suspension.damper = damper;
            // Required because the struct was changed as a copy. Without assigning it back, the
            // new spring and damper would never reach the collider.
            wheel.wheelCollider.suspensionSpring = suspension;
            // The flags go to the EVP.Wheel rather than to the collider.
            wheel.steer = steer;
            wheel.drive = drive;
            wheel.brake = brake;
            wheel.handbrake = handbrake;
        }
    }
}

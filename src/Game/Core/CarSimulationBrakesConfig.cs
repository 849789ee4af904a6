/*
 * Holds the brake and handbrake settings of one car and moves them between XML config text and the
 * EVP.VehicleController on a player car. Deserialize and Serialize use the same six element names,
 * so text written by Serialize can be read again by Deserialize. InitFromPlayerCar captures the
 * controller's current values and ApplyToPlayerCar writes them back. Each mode is stored as a
 * string, and the single max value is a ratio or a slip depending on that string.
 */
using System.Text;
using System.Globalization;
using System.Xml;
using Game.TrafficSimulator;

namespace Game.Core
{
    public class CarSimulationBrakesConfig
    {
        public float maxBrakeForce; // Maximum brake force in km/h/s
        public float brakeForceToMaxSlip; // Slip increase rate per second at maximum brake force
        public string brakeMode; // Brake mode ("ratio" or "slip")
        public float maxBrake; // Maximum brake ratio (0..1) or maximum slip (km/h)
        public string handbrakeMode; // Handbrake mode ("ratio" or "slip")
        public float maxHandbrake; // Maximum handbrake ratio (0..1) or maximum slip (km/h)

        public CarSimulationBrakesConfig()
        {
        }

        /// <summary>
        /// Every child element must be present: a missing one makes SelectSingleNode return null
        /// and the InnerText read throws. float.Parse uses the invariant culture.
        /// </summary>
        public void Deserialize(XmlNode node)
        {
            maxBrakeForce = float.Parse(node.SelectSingleNode("./MaxBrakeForce").InnerText, CultureInfo.InvariantCulture);
            brakeForceToMaxSlip = float.Parse(node.SelectSingleNode("./BrakeForceToMaxSlip").InnerText, CultureInfo.InvariantCulture);
            brakeMode = node.SelectSingleNode("./BrakeMode").InnerText;
            maxBrake = float.Parse(node.SelectSingleNode("./MaxBrake").InnerText, CultureInfo.InvariantCulture);
            handbrakeMode = node.SelectSingleNode("./HandbrakeMode").InnerText;
            maxHandbrake = float.Parse(node.SelectSingleNode("./MaxHandbrake").InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes one element per field at the given indent. brakeMode and handbrakeMode must be
        /// non-null here, or the ToString call throws.
        /// </summary>
        public void Serialize(StringBuilder xmlText, int leadingSpaces)
        {
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxBrakeForce", maxBrakeForce.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "BrakeForceToMaxSlip", brakeForceToMaxSlip.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "BrakeMode", brakeMode.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxBrake", maxBrake.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "HandbrakeMode", handbrakeMode.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxHandbrake", maxHandbrake.ToString(CultureInfo.InvariantCulture), leadingSpaces);
        }

        /// <summary>
        /// Only the limit that matches the controller's active mode is captured. With
        /// BrakeMode.Ratio, maxBrake takes maxBrakeRatio and maxBrakeSlip is not stored at all; the
        /// same holds for the handbrake.
        /// </summary>
        public void InitFromPlayerCar(PlayerCar playerCar)
        {
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            maxBrakeForce = vehicleController.maxBrakeForce;
            brakeForceToMaxSlip = vehicleController.brakeForceToMaxSlip;
            // Every mode other than Ratio is recorded as "slip".
            if (vehicleController.brakeMode == EVP.VehicleController.BrakeMode.Ratio)
            {
                brakeMode = "ratio";
                maxBrake = vehicleController.maxBrakeRatio;
            }
            else
            {
                brakeMode = "slip";
                maxBrake = vehicleController.maxBrakeSlip;
            }
            if (vehicleController.handbrakeMode == EVP.VehicleController.BrakeMode.Ratio)
            {
                handbrakeMode = "ratio";
                maxHandbrake = vehicleController.maxHandbrakeRatio;
            }
            else
            {
                handbrakeMode = "slip";
                maxHandbrake = vehicleController.maxHandbrakeSlip;
            }
        }

        /// <summary>
        /// Mode strings are compared ignoring case, so "Ratio" and "RATIO" both select ratio mode,
        /// and any other text, including a typo, falls back to slip. A null mode string throws at
        /// ToLower.
        /// </summary>
        public void ApplyToPlayerCar(PlayerCar playerCar)
        {
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            vehicleController.maxBrakeForce = maxBrakeForce;
            vehicleController.brakeForceToMaxSlip = brakeForceToMaxSlip;
            if (brakeMode.ToLower() == "ratio")
            {
                vehicleController.brakeMode = EVP.VehicleController.BrakeMode.Ratio;
            }
            else
            {
                vehicleController.brakeMode = EVP.VehicleController.BrakeMode.Slip;
            }
            // Branches on the mode just set on the controller, so maxBrake goes into the limit
            // that mode uses. The other limit keeps whatever value the controller already had.
            if (vehicleController.brakeMode == EVP.VehicleController.BrakeMode.Ratio)
            {
                vehicleController.maxBrakeRatio = maxBrake;
            }
            else
            {
                vehicleController.maxBrakeSlip = maxBrake;
            }
            if (handbrakeMode.ToLower() == "ratio")
            {
                vehicleController.handbrakeMode = EVP.VehicleController.BrakeMode.Ratio;
            }
            else
            {
                vehicleController.handbrakeMode = EVP.VehicleController.BrakeMode.Slip;
            }
            // Same pairing for the handbrake. For example, handbrakeMode "slip" with maxHandbrake
            // 30 sets maxHandbrakeSlip to 30 and leaves maxHandbrakeRatio unchanged.
            if (vehicleController.handbrakeMode == EVP.VehicleController.BrakeMode.Ratio)
            {
                vehicleController.maxHandbrakeRatio = maxHandbrake;
            }
            else
            {
                vehicleController.maxHandbrakeSlip = maxHandbrake;
            }
        }
    }
}

/*
 * Holds the car's speed limits, drive force, drive slip and torque-curve settings and copies them
 * between XML text and the car's EVP.VehicleController. Each of the six values passes through
 * unchanged. Deserialize and Serialize use matching element names with invariant-culture floats,
 * and InitFromPlayerCar and ApplyToPlayerCar read and write the same six controller fields. No
 * bounds are enforced, so values outside the ranges given in the field comments are stored and
 * applied as they are.
 */
using System.Text;
using System.Globalization;
using System.Xml;
using Game.TrafficSimulator;

namespace Game.Core
{
    public class CarSimulationMotorConfig
    {
        public float maxSpeedForward; // Maximum speed in Km/h
        public float maxSpeedReverse; // Maximum reverse speed in Km/h
        public float maxDriveForce; // Maximum motor drive force
        public float maxDriveSlip; // Maximum slip in wheels - velocity m/s * slip rate (0..1) + slip id (0 for rear-drive 1 for front-drive) ()
        public float driveForceToMaxSlip; // Slip increase rate per second at maximum drive force
        public float forceCurveShape; // Torque curve shape: 0 means that the torque is equaly distributed, 1 means that the maximum torque is at speed 0

        public CarSimulationMotorConfig()
        {
        }

        /// <summary>
        /// Elements are looked up by name, so their order inside the node does not matter. A
        /// missing element or non-numeric text throws, and the fields read before it stay updated.
        /// </summary>
        public void Deserialize(XmlNode node)
        {
            maxSpeedForward = float.Parse(node.SelectSingleNode("./MaxSpeedForward").InnerText, CultureInfo.InvariantCulture);
            maxSpeedReverse = float.Parse(node.SelectSingleNode("./MaxSpeedReverse").InnerText, CultureInfo.InvariantCulture);
            maxDriveForce = float.Parse(node.SelectSingleNode("./MaxDriveForce").InnerText, CultureInfo.InvariantCulture);
            maxDriveSlip = float.Parse(node.SelectSingleNode("./MaxDriveSlip").InnerText, CultureInfo.InvariantCulture);
            driveForceToMaxSlip = float.Parse(node.SelectSingleNode("./DriveForceToMaxSlip").InnerText, CultureInfo.InvariantCulture);
            forceCurveShape = float.Parse(node.SelectSingleNode("./ForceCurveShape").InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the six elements in field order at the same indent. A value like 0.35 comes out
        /// with a dot separator, the form Deserialize accepts.
        /// </summary>
        public void Serialize(StringBuilder xmlText, int leadingSpaces)
        {
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxSpeedForward", maxSpeedForward.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxSpeedReverse", maxSpeedReverse.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxDriveForce", maxDriveForce.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxDriveSlip", maxDriveSlip.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "DriveForceToMaxSlip", driveForceToMaxSlip.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "ForceCurveShape", forceCurveShape.ToString(CultureInfo.InvariantCulture), leadingSpaces);
        }

        /// <summary>
        /// Copies the controller's current values. All fields are floats, so later changes to the
        /// controller do not affect this object.
        /// </summary>
        public void InitFromPlayerCar(PlayerCar playerCar)
        {
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            maxSpeedForward = vehicleController.maxSpeedForward;
            maxSpeedReverse = vehicleController.maxSpeedReverse;
            maxDriveForce = vehicleController.maxDriveForce;
            maxDriveSlip = vehicleController.maxDriveSlip;
            driveForceToMaxSlip = vehicleController.driveForceToMaxSlip;
            forceCurveShape = vehicleController.forceCurveShape;
        }

        /// <summary>
        /// Writes every field back, overwriting whatever the controller held, including values set
        /// by an earlier apply.
        /// </summary>
        public void ApplyToPlayerCar(PlayerCar playerCar)
        {
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            vehicleController.maxSpeedForward = maxSpeedForward;
            vehicleController.maxSpeedReverse = maxSpeedReverse;
            vehicleController.maxDriveForce = maxDriveForce;
            vehicleController.maxDriveSlip = maxDriveSlip;
            vehicleController.driveForceToMaxSlip = driveForceToMaxSlip;
            vehicleController.forceCurveShape = forceCurveShape;
        }
    }
}

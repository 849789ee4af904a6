/*
 * Holds the car's mass, tire friction, anti-roll, steering limit and aerodynamic settings and
 * moves them between XML text and the car's components. Mass lives on the Unity Rigidbody while
 * every other value lives on EVP.VehicleController, so capture and apply both need both components
 * on the player car's GameObject. Serialize and Deserialize use the same seven element names, with
 * all floats formatted in the invariant culture.
 */
using System.Text;
using System.Globalization;
using System.Xml;
using Game.TrafficSimulator;
using UnityEngine;

namespace Game.Core
{
    public class CarSimulationHandlingConfig
    {
        public float carWeight; // Weight of cart in Kilograms
        public float tireFriction; // Friction of the tires
        public float antiRoll; // Anti-roll stablilizer
        public float maxSteerAngle; // Maximum steer angle for the steering wheels
        public float aeroDrag; // Aerodynamic drag
        public float aeroDownForce; // Aerodynamic downforce
        public float aeroAppPointOffset; // Height in local space offset from the center of mass where the downforce is applied

        public CarSimulationHandlingConfig()
        {
        }

        public void Deserialize(XmlNode node)
        {
            // The invariant culture makes the dot the decimal separator whatever the machine's
            // locale, so "1250.5" always reads as 1250.5. Every element is required, and a missing
            // one throws.
            carWeight = float.Parse(node.SelectSingleNode("./CarWeight").InnerText, CultureInfo.InvariantCulture);
            tireFriction = float.Parse(node.SelectSingleNode("./TireFriction").InnerText, CultureInfo.InvariantCulture);
            antiRoll = float.Parse(node.SelectSingleNode("./AntiRoll").InnerText, CultureInfo.InvariantCulture);
            maxSteerAngle = float.Parse(node.SelectSingleNode("./MaxSteerAngle").InnerText, CultureInfo.InvariantCulture);
            aeroDrag = float.Parse(node.SelectSingleNode("./AeroDrag").InnerText, CultureInfo.InvariantCulture);
            aeroDownForce = float.Parse(node.SelectSingleNode("./AeroDownForce").InnerText, CultureInfo.InvariantCulture);
            aeroAppPointOffset = float.Parse(node.SelectSingleNode("./AeroAppPointOffset").InnerText, CultureInfo.InvariantCulture);
        }

        public void Serialize(StringBuilder xmlText, int leadingSpaces)
        {
            // Invariant formatting writes a dot as the decimal separator, which is what
            // Deserialize expects.
            Utils.XmlUtils.GenerateCustomTag(xmlText, "CarWeight", carWeight.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "TireFriction", tireFriction.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "AntiRoll", antiRoll.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "MaxSteerAngle", maxSteerAngle.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "AeroDrag", aeroDrag.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "AeroDownForce", aeroDownForce.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "AeroAppPointOffset", aeroAppPointOffset.ToString(CultureInfo.InvariantCulture), leadingSpaces);
        }

        public void InitFromPlayerCar(PlayerCar playerCar)
        {
            // Mass is read from the Rigidbody, not from the controller. GetComponent returns null
            // if the car has no Rigidbody, and reading mass then throws.
            carWeight = playerCar.GetComponent<Rigidbody>().mass;
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            tireFriction = vehicleController.tireFriction;
            antiRoll = vehicleController.antiRoll;
            maxSteerAngle = vehicleController.maxSteerAngle;
            aeroDrag = vehicleController.aeroDrag;
            // The controller field is spelled aeroDownforce while this class uses aeroDownForce;
            // both hold the same value.
            aeroDownForce = vehicleController.aeroDownforce;
            aeroAppPointOffset = vehicleController.aeroAppPointOffset;
        }

        public void ApplyToPlayerCar(PlayerCar playerCar)
        {
            // Writes mass back to the Rigidbody, the same component InitFromPlayerCar read it
            // from.
            playerCar.GetComponent<Rigidbody>().mass = carWeight;
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            vehicleController.tireFriction = tireFriction;
            vehicleController.antiRoll = antiRoll;
            vehicleController.maxSteerAngle = maxSteerAngle;
            vehicleController.aeroDrag = aeroDrag;
            vehicleController.aeroDownforce = aeroDownForce;
            vehicleController.aeroAppPointOffset = aeroAppPointOffset;
        }
    }
}

/*
 * Holds six traction, anti-lock and stability settings (three on/off flags and three ratios) and
 * copies them unchanged between XML text and the car's EVP.VehicleController. Serialize writes the
 * element names Deserialize reads, and InitFromPlayerCar and ApplyToPlayerCar touch the same six
 * controller fields, so any of the four methods can follow another without losing a field.
 */
using System.Text;
using System.Globalization;
using System.Xml;
using Game.TrafficSimulator;

namespace Game.Core
{
    public class CarSimulationDrivingConfig
    {
        public bool tcEnabled;
        public float tcRatio;
        public bool absEnabled;
        public float absRatio;
        public bool espEnabled;
        public float espRatio;

        public CarSimulationDrivingConfig()
        {
        }

        public void Deserialize(XmlNode node)
        {
            // bool.Parse accepts "True" or "False" in any letter case, with surrounding
            // whitespace, and throws FormatException for anything else such as "1" or "yes". A
            // missing element throws at InnerText.
            tcEnabled = bool.Parse(node.SelectSingleNode("./TcEnabled").InnerText);
            tcRatio = float.Parse(node.SelectSingleNode("./TcRatio").InnerText, CultureInfo.InvariantCulture);
            absEnabled = bool.Parse(node.SelectSingleNode("./AbsEnabled").InnerText);
            absRatio = float.Parse(node.SelectSingleNode("./AbsRatio").InnerText, CultureInfo.InvariantCulture);
            espEnabled = bool.Parse(node.SelectSingleNode("./EspEnabled").InnerText);
            espRatio = float.Parse(node.SelectSingleNode("./EspRatio").InnerText, CultureInfo.InvariantCulture);
        }

        public void Serialize(StringBuilder xmlText, int leadingSpaces)
        {
            // bool.ToString writes "True" or "False", which bool.Parse in Deserialize reads back.
            Utils.XmlUtils.GenerateCustomTag(xmlText, "TcEnabled", tcEnabled.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "TcRatio", tcRatio.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "AbsEnabled", absEnabled.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "AbsRatio", absRatio.ToString(CultureInfo.InvariantCulture), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "EspEnabled", espEnabled.ToString(), leadingSpaces);
            Utils.XmlUtils.GenerateCustomTag(xmlText, "EspRatio", espRatio.ToString(CultureInfo.InvariantCulture), leadingSpaces);
        }

        public void InitFromPlayerCar(PlayerCar playerCar)
        {
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            tcEnabled = vehicleController.tcEnabled;
            tcRatio = vehicleController.tcRatio;
            absEnabled = vehicleController.absEnabled;
            absRatio = vehicleController.absRatio;
            espEnabled = vehicleController.espEnabled;
            espRatio = vehicleController.espRatio;
        }

        public void ApplyToPlayerCar(PlayerCar playerCar)
        {
            // No value is range-checked here; the ratios reach the controller exactly as stored.
            EVP.VehicleController vehicleController = playerCar.GetComponent<EVP.VehicleController>();
            vehicleController.tcEnabled = tcEnabled;
            vehicleController.tcRatio = tcRatio;
            vehicleController.absEnabled = absEnabled;
            vehicleController.absRatio = absRatio;
            vehicleController.espEnabled = espEnabled;
            vehicleController.espRatio = espRatio;
        }
    }
}

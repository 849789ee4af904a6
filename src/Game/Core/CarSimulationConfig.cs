/*
 * Groups the per-car simulation sections (audio, brakes, driving, handling, motor and four wheels)
 * and passes each operation on to them. Deserialize reads each section from a named child element.
 * Serialize writes the same names as wrapping tags, with the section's fields indented four spaces
 * deeper. InitFromPlayerCar and ApplyToPlayerCar copy values from or to the car's components,
 * matching wheel sections to the controller's wheels by the name of each wheel collider. The nine
 * section fields are null until Deserialize or InitFromPlayerCar runs, so Serialize and
 * ApplyToPlayerCar need one of those first.
 */
using System.Text;
using System.Xml;
using Game.TrafficSimulator;
using Game.Utils;

namespace Game.Core
{
    public class CarSimulationConfig
    {
        public CarSimulationAudioConfig audioConfig;
        public CarSimulationBrakesConfig brakesConfig;
        public CarSimulationDrivingConfig drivingConfig;
        public CarSimulationHandlingConfig handlingConfig;
        public CarSimulationMotorConfig motorConfig;
        public CarSimulationWheelConfig frontLeftWheelConfig;
        public CarSimulationWheelConfig frontRightWheelConfig;
        public CarSimulationWheelConfig rearLeftWheelConfig;
        public CarSimulationWheelConfig rearRightWheelConfig;

        public CarSimulationConfig()
        {
        }

        /// <summary>
        /// Each section gets a fresh object before reading. A missing child element makes
        /// SelectSingleNode return null, and the section's Deserialize then throws when it queries
        /// that null node, so the whole car fails to load.
        /// </summary>
        public void Deserialize(XmlNode configNode)
        {
            audioConfig = new CarSimulationAudioConfig();
            audioConfig.Deserialize(configNode.SelectSingleNode("./Audio"));
            brakesConfig = new CarSimulationBrakesConfig();
            brakesConfig.Deserialize(configNode.SelectSingleNode("./Brakes"));
            drivingConfig = new CarSimulationDrivingConfig();
            drivingConfig.Deserialize(configNode.SelectSingleNode("./Driving"));
            handlingConfig = new CarSimulationHandlingConfig();
            handlingConfig.Deserialize(configNode.SelectSingleNode("./Handling"));
            motorConfig = new CarSimulationMotorConfig();
            motorConfig.Deserialize(configNode.SelectSingleNode("./Motor"));
            frontLeftWheelConfig = new CarSimulationWheelConfig();
            frontLeftWheelConfig.Deserialize(configNode.SelectSingleNode("./FrontLeftWheel"));
            frontRightWheelConfig = new CarSimulationWheelConfig();
            frontRightWheelConfig.Deserialize(configNode.SelectSingleNode("./FrontRightWheel"));
            rearLeftWheelConfig = new CarSimulationWheelConfig();
            rearLeftWheelConfig.Deserialize(configNode.SelectSingleNode("./RearLeftWheel"));
            rearRightWheelConfig = new CarSimulationWheelConfig();
            rearRightWheelConfig.Deserialize(configNode.SelectSingleNode("./RearRightWheel"));
        }

        /// <summary>
        /// Each section is written as an opening tag at leadingSpaces, the section's fields at
        /// leadingSpaces + 4, and a closing tag. For example, leadingSpaces 8 puts &lt;Brakes&gt;
        /// at column 8 and &lt;MaxBrakeForce&gt; at column 12. The tag names match the paths
        /// Deserialize reads, so the text round-trips.
        /// </summary>
        public void Serialize(StringBuilder xmlText, int leadingSpaces)
        {
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Audio>");
            audioConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Audio>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Brakes>");
            brakesConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Brakes>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Driving>");
            drivingConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Driving>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Handling>");
            handlingConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Handling>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Motor>");
            motorConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Motor>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<FrontLeftWheel>");
            frontLeftWheelConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</FrontLeftWheel>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<FrontRightWheel>");
            frontRightWheelConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</FrontRightWheel>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<RearLeftWheel>");
            rearLeftWheelConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</RearLeftWheel>");
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<RearRightWheel>");
            rearRightWheelConfig.Serialize(xmlText, leadingSpaces + 4);
            XmlUtils.GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</RearRightWheel>");
        }

        /// <summary>
        /// All nine objects are created before any is filled. A wheel section that finds no
        /// matching collider therefore still exists with default zeros and false values, and
        /// Serialize still writes it.
        /// </summary>
        public void InitFromPlayerCar(PlayerCar playerCar)
        {
            audioConfig = new CarSimulationAudioConfig();
            brakesConfig = new CarSimulationBrakesConfig();
            drivingConfig = new CarSimulationDrivingConfig();
            handlingConfig = new CarSimulationHandlingConfig();
            motorConfig = new CarSimulationMotorConfig();
            frontLeftWheelConfig = new CarSimulationWheelConfig();
            frontRightWheelConfig = new CarSimulationWheelConfig();
            rearLeftWheelConfig = new CarSimulationWheelConfig();
            rearRightWheelConfig = new CarSimulationWheelConfig();
            audioConfig.InitFromPlayerCar(playerCar);
            brakesConfig.InitFromPlayerCar(playerCar);
            drivingConfig.InitFromPlayerCar(playerCar);
            handlingConfig.InitFromPlayerCar(playerCar);
            motorConfig.InitFromPlayerCar(playerCar);
            // Wheels come from the controller's wheels array. Their order does not matter, because
            // each wheel is routed by its collider's name.
            EVP.Wheel[] wheels = playerCar.gameObject.GetComponent<EVP.VehicleController>().wheels;
            for (int i = 0; i < wheels.Length; i++)
            {
                // Only the names WheelFL, WheelFR, WheelRL and WheelRR are recognised; any other
                // wheel is skipped. If two colliders share a name, the later one in the array
                // overwrites the earlier.
                switch (wheels[i].wheelCollider.name)
                {
                    case "WheelFL":
                        frontLeftWheelConfig.InitFromWheel(wheels[i]);
                        break;
                    case "WheelFR":
                        frontRightWheelConfig.InitFromWheel(wheels[i]);
                        break;
                    case "WheelRL":
                        rearLeftWheelConfig.InitFromWheel(wheels[i]);
                        break;
                    case "WheelRR":
                        rearRightWheelConfig.InitFromWheel(wheels[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// Sections are applied in the same order they are captured, and each section looks up the
        /// components it needs itself.
        /// </summary>
        public void ApplyToPlayerCar(PlayerCar playerCar)
        {
            audioConfig.ApplyToPlayerCar(playerCar);
            brakesConfig.ApplyToPlayerCar(playerCar);
            drivingConfig.ApplyToPlayerCar(playerCar);
            handlingConfig.ApplyToPlayerCar(playerCar);
            motorConfig.ApplyToPlayerCar(playerCar);
            EVP.Wheel[] wheels = playerCar.gameObject.GetComponent<EVP.VehicleController>().wheels;
            for (int i = 0; i < wheels.Length; i++)
            {
                // Uses the same name routing as InitFromPlayerCar. If two wheels share a name,
                // both receive the same section, and wheels with other names keep their current
                // settings.
                switch (wheels[i].wheelCollider.name)
                {
                    case "WheelFL":
                        frontLeftWheelConfig.ApplyToWheel(wheels[i]);
                        break;
                    case "WheelFR":
                        frontRightWheelConfig.ApplyToWheel(wheels[i]);
                        break;
                    case "WheelRL":
                        rearLeftWheelConfig.ApplyToWheel(wheels[i]);
                        break;
                    case "WheelRR":
                        rearRightWheelConfig.ApplyToWheel(wheels[i]);
                        break;
                }
            }
        }
    }
}

/*
 * Loads the car definitions from the Config/Cars text resource once and answers lookups from a
 * static dictionary keyed by car type. Every static entry point triggers the load if it has not
 * happened yet, then reads the cached map. The list properties return fresh copies, filtered by
 * the player or AI flag. Each Car element is parsed into a CarConfig holding its identity, price,
 * layer, colors and a full CarSimulationConfig.
 */
using System.Collections.Generic;
using System.Xml;
using Game.TrafficSimulator;
using Game.Utils;
using UnityEngine;

namespace Game.Core
{
    public class CarsConfig
    {
        /// <summary>
        /// Null until the first load. After a load attempt it is never null again, even when
        /// loading failed, so a failed load is not retried.
        /// </summary>
        private static Dictionary<CarType, CarConfig> dictionary;

        private static string configFile = "Cars";

        public CarsConfig()
        {
        }

        public static void Init()
        {
            if (dictionary == null)
                InitDictionary();
        }

        public static CarConfig GetCarConfig(CarType carType)
        {
            if (dictionary == null)
                InitDictionary();
            // Returns null for a type that has no Car element in the file.
            if (dictionary.ContainsKey(carType))
                return dictionary[carType];
            return null;
        }

        public static List<CarConfig> Cars
        {
            get
            {
                if (dictionary == null)
                    InitDictionary();
                // Returns a new list on each call, so callers may change it without touching the
                // cache. Its order follows the dictionary's enumeration.
                return new List<CarConfig>(dictionary.Values);
            }
        }

        public static List<CarConfig> PlayerCars
        {
            get
            {
                List<CarConfig> allCars = Cars;
                List<CarConfig> playerCars = new List<CarConfig>();
                for (int i = 0; i < allCars.Count; i++)
                {
                    // A car flagged as both a player car and an AI car appears in both PlayerCars
                    // and AICars.
                    if (allCars[i].IsPlayerCar)
                        playerCars.Add(allCars[i]);
                }
                return playerCars;
            }
        }

        public static List<CarConfig> AICars
        {
            get
            {
                List<CarConfig> allCars = Cars;
                List<CarConfig> aiCars = new List<CarConfig>();
                for (int i = 0; i < allCars.Count; i++)
                {
                    if (allCars[i].IsAICar)
                        aiCars.Add(allCars[i]);
                }
                return aiCars;
            }
        }

        public static int TotalLayers
        {
            get
            {
                List<CarConfig> cars = Cars;
                // Starts at -1 so that an empty catalogue gives 0 layers. For example, layers 0, 2
                // and 1 give maxLayer 2 and a result of 3.
                int maxLayer = -1;
                for (int i = 0; i < cars.Count; i++)
                {
                    if (cars[i].Layer > maxLayer)
                        maxLayer = cars[i].Layer;
                }
                return maxLayer + 1;
            }
        }

        private static void InitDictionary()
        {
            dictionary = new Dictionary<CarType, CarConfig>();
            TextAsset xmlTextAsset = Resources.Load("Config/" + configFile, typeof(TextAsset)) as TextAsset;
            // The dictionary already exists at this point, so when the resource is missing,
            // lookups find no cars instead of failing.
            if (xmlTextAsset == null)
            {
                Debug.LogError("Nelze nacist konfiguraci z: " + configFile);
                return;
            }
            ParseXML(xmlTextAsset.text);
        }

        private static void ParseXML(string xmlText)
        {
            // Cars are added one at a time, so an exception stops the loop but keeps every car
            // added before it. A duplicate CarType makes Dictionary.Add throw and ends loading at
            // that car.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlText);
                XmlNodeList carNodeList = xmlDoc.SelectNodes("./Cars/Car");
                for (int i = 0; i < carNodeList.Count; i++)
                {
                    CarConfig carConfig = ParseCarConfig(carNodeList[i]);
                    dictionary.Add(carConfig.CarType, carConfig);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Chyba nacitani konfigurace: " + configFile + " (" + e.Message + ")");
            }
        }

        private static CarConfig ParseCarConfig(XmlNode carXml)
        {
            // Enum.Parse needs the text to match a CarType member name exactly, including case,
            // and throws otherwise, which drops this car and every later one.
            CarType carType = (CarType)System.Enum.Parse(typeof(CarType), carXml.SelectSingleNode("./CarType").InnerText);
            string name = carXml.SelectSingleNode("./Name").InnerText;
            bool isPlayerCar = bool.Parse(carXml.SelectSingleNode("./IsPlayerCar").InnerText);
            bool isAICar = bool.Parse(carXml.SelectSingleNode("./IsAICar").InnerText);
            Color defaultBodyColor = ColorUtils.HexToColor(carXml.SelectSingleNode("./DefaultBodyColor").InnerText);
            int price = int.Parse(carXml.SelectSingleNode("./Price").InnerText);
            int layer = int.Parse(carXml.SelectSingleNode("./Layer").InnerText);
            CarSimulationConfig carConfig = new CarSimulationConfig();
            carConfig.Deserialize(carXml.SelectSingleNode("./CarConfig"));
            // Each comma-separated entry is passed to ColorUtils.HexToColor. Empty entries are
            // dropped, so "a,,b," yields two colors and empty text yields an empty list.
            string[] bodyColorsText = carXml.SelectSingleNode("./BodyColors").InnerText.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            List<Color> bodyColors = new List<Color>();
            for (int i = 0; i < bodyColorsText.Length; i++)
            {
                bodyColors.Add(ColorUtils.HexToColor(bodyColorsText[i]));
            }
            return new CarConfig(carType, name, isPlayerCar, isAICar, layer, defaultBodyColor, price, bodyColors, carConfig);
        }
    }
}

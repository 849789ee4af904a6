/*
 * A data record for one car type, holding its identity, player and AI flags, layer, colors, price
 * and simulation settings. The constructor sets every property, and each property stays freely
 * settable afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.TrafficSimulator;

namespace Game.Core
{
	public class CarConfig
	{
		public CarConfig(
			CarType carType,
			string name,
			bool isPlayerCar,
			bool isAICar,
			int layer,
			Color defaultBodyColor, 
			int price, 
			List<Color> bodyColors, 
			CarSimulationConfig simulationConfig)
		{
			this.CarType = carType;
			this.Name = name;
			this.IsPlayerCar = isPlayerCar;
			this.IsAICar = isAICar;
			this.Layer = layer;
			this.DefaultBodyColor = defaultBodyColor;
			this.Price = price;
			this.BodyColors = bodyColors;
			this.SimulationConfig = simulationConfig;
		}

		public CarType CarType {get;set;}
		public string Name {get;set;}
		public bool IsPlayerCar {get;set;}
		public bool IsAICar {get;set;}
		public int Layer {get;set;}
		public Color DefaultBodyColor {get;set;}
		public int Price {get;set;}

		public int SellValue {
			get {
				// Seventy percent of the price, rounded to the nearest thousand. A price of 23000
				// gives 16.1, which rounds to 16 and yields 16000.
				return Mathf.RoundToInt(Price * 0.7f / 1000.0f) * 1000;
			}
		}
		
		public List<Color> BodyColors {get;set;}
		public CarSimulationConfig SimulationConfig {get;set;}
	}
}

using System;
using System.Globalization;
using Game.TrafficSimulator;
using SimpleJSON;
using UnityEngine;

// This class holds setup values for specific player car:
// CarType.
// Body color.
namespace Game.User {
public class CarSetup {

	public CarSetup() {
		CarType = CarType.SkodaOctaviaCombi;
		BodyColor = Color.white;
	}

	public CarSetup(CarType carType) {
		CarType = carType;
		BodyColor = Color.white;
	}

	public CarSetup(CarType carType, Color bodyColor) {
		CarType = carType;
		BodyColor = bodyColor;
	}

	public CarType CarType { get; set; }
	public Color BodyColor { get; set; }

	public string Serialize() {
		return Serialize(this);
	}

	// {
	//   "CarType": "SkodaOctaviaCombi",
	//   "BodyColor": [1.0, 1.0, 1.0]
	// }
	public static string Serialize(CarSetup CarConfiguration) {
		// Alpha is never written, so a parsed setup always comes back opaque; components use the
		// invariant float format.
		string bodyColor = "[" + CarConfiguration.BodyColor.r.ToString(CultureInfo.InvariantCulture) + "," + CarConfiguration.BodyColor.g.ToString(CultureInfo.InvariantCulture) + "," + CarConfiguration.BodyColor.b.ToString(CultureInfo.InvariantCulture) + "]";
		return "{\"CarType\":\"" + CarConfiguration.CarType.ToString() +"\",\"BodyColor\":" + bodyColor + "}";
	}

	public static CarSetup Parse(string serialized) {
		return Parse(JSON.Parse(serialized));
	}

	public static CarSetup Parse(JSONNode node) {
		// Enum.Parse throws on a name missing from CarType, so a saved car removed from the enum
		// fails the whole parse.
		CarType carType = (CarType)Enum.Parse(typeof(CarType), node["CarType"].Value);
		Color bodyColor = new Color(node["BodyColor"][0].AsFloat, node["BodyColor"][1].AsFloat, node["BodyColor"][2].AsFloat);

		return new CarSetup(carType, bodyColor);
	}

}

}

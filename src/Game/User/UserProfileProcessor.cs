/*
 * Converts a UserProfile to and from a flat string dictionary with one entry per field. Numbers
 * and booleans use ToString, completed missions become a comma-joined list, and cars become a JSON
 * array of CarSetup objects. LoadProfile reads each key it handles only when that key is present
 * and otherwise leaves the profile's value unchanged. Parsing uses the Parse methods, so malformed
 * text throws.
 */
using System;
using Game.Utils;
using SimpleJSON;
using System.Collections.Generic;

namespace Game.User {

public class UserProfileProcessor {
	
	public static Dictionary<string, string> SerializeProfile(UserProfile profile) {
		Dictionary<string, string> data = new Dictionary<string, string>();

		// Dictionary.Add throws on a repeated key, so each key is written exactly once.
		Serialize("Score", profile.Score, data);
		Serialize("AdditiveScore", profile.AdditiveScore, data);
		Serialize("GameStarted", profile.GameStarted, data);
		Serialize("SimpleMissionsPlayed", profile.SimpleMissionsPlayed, data);
		Serialize("ComplexMissionsPlayed", profile.ComplexMissionsPlayed, data);
		Serialize("CompletedMissions", profile.CompletedMissions, data);
		Serialize("SelectedCarIndex", profile.SelectedCarIndex, data);
		Serialize("Cars", profile.Cars, data);

		return data;
	}

	public static void LoadProfile(UserProfile profile, Dictionary<string, string> data) {
		Load("Score", profile, data);
		Load("GameStarted", profile, data);
		Load("SimpleMissionsPlayed", profile, data);
		Load("ComplexMissionsPlayed", profile, data);
		Load("CompletedMissions", profile, data);
		Load("SelectedCarIndex", profile, data);
		// Cars load after SelectedCarIndex and the two are not reconciled here; an index outside
		// the loaded list makes SelectedCar return null.
		Load("Cars", profile, data);
	}

	private static void Serialize(string key, string value, Dictionary<string, string> dictionary) {
		dictionary.Add(key, value);
	}

	private static void Serialize(string key, int value, Dictionary<string, string> dictionary) {
		dictionary.Add(key, value.ToString());
	}

	private static void Serialize(string key, float value, Dictionary<string, string> dictionary) {
		dictionary.Add(key, value.ToString());
	}

	private static void Serialize(string key, bool value, Dictionary<string, string> dictionary) {
		dictionary.Add(key, value.ToString());
	}

    private static void Serialize(string key, List<CarSetup> value, Dictionary<string, string> dictionary) {
    	System.Text.StringBuilder builder = new System.Text.StringBuilder();
    	builder.Append("[");
    	// Example: two cars give [{"CarType":...},{...}], a JSON array that LoadCars parses back
    	// with SimpleJSON.
    	for (int i = 0; i < value.Count; i++) {
    		if (i > 0) {
    			builder.Append(",");
    		}
    		builder.Append(value[i].Serialize());
    	}
    	builder.Append("]");
    	dictionary.Add(key, builder.ToString());
    }

    private static void Serialize(string key, List<int> value, Dictionary<string, string> dictionary) {
    	System.Text.StringBuilder builder = new System.Text.StringBuilder();
    	// Written without brackets: missions 3, 7 and 12 give "3,7,12", and an empty list gives an
    	// empty string.
    	for (int i = 0; i < value.Count; i++) {
    		if (i > 0) {
    			builder.Append(",");
    		}
    		builder.Append(value[i].ToString());
    	}
    	dictionary.Add(key, builder.ToString());
    }

	private static void Load(string key, UserProfile profile, Dictionary<string, string> data) {
		// A missing key leaves the existing value, so a partial dictionary overwrites only the
		// fields it contains.
		if (!data.ContainsKey(key)) {
			return;
		}

		// Keys not matched here are ignored.
		switch (key) {
		case "Score":
			profile.Score = LoadInt(key, data);
			break;
		case "GameStarted":
			profile.GameStarted = LoadBool(key, data);
			break;
		case "SimpleMissionsPlayed":
			profile.SimpleMissionsPlayed = LoadInt(key, data);
			break;
		case "ComplexMissionsPlayed":
			profile.ComplexMissionsPlayed = LoadInt(key, data);
			break;
		case "CompletedMissions":
			profile.CompletedMissions = LoadCompletedMissions(key, data);
			break;
		case "SelectedCarIndex":
			profile.SelectedCarIndex = LoadInt(key, data);
			break;
		case "Cars":
			profile.Cars = LoadCars(key, data);
			break;
		}
	}

    private static string LoadString(string key, Dictionary<string, string> data) {
    	return data[key];
    }

    private static int LoadInt(string key, Dictionary<string, string> data) {
	    // Int32.Parse uses the current culture and throws on malformed text, and the exception
	    // propagates out of LoadProfile.
	    return Int32.Parse(data[key]);
    }

    private static float LoadFloat(string key, Dictionary<string, string> data) {
	    return float.Parse(data[key]);
    }

    private static bool LoadBool(string key, Dictionary<string, string> data) {
		return Boolean.Parse(data[key]);
    }

    private static List<CarSetup> LoadCars(string key, Dictionary<string, string> data) {
    	string value = data[key];

    	List<CarSetup> carSetups = new List<CarSetup>();
    	// Each array element goes to CarSetup.Parse(JSONNode), which reads the CarType name with
    	// Enum.Parse and then three color components.
    	JSONArray carsArray = JSON.Parse(value).AsArray;
    	for (int i = 0; i < carsArray.Count; i++) {
    		CarSetup carSetup = CarSetup.Parse(carsArray[i]);
    		carSetups.Add(carSetup);
    	}

		return carSetups;
    }

    private static List<int> LoadCompletedMissions(string key, Dictionary<string, string> data) {
    	List<int> list = new List<int>();

    	// RemoveEmptyEntries makes an empty string load as an empty list, which matches how an
    	// empty list is written.
    	string[] completedMissionsStr = data[key].Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
    	for (int i = 0; i < completedMissionsStr.Length; i++) {
    		list.Add(int.Parse(completedMissionsStr[i]));	
    	}

		return list;
    }
}

}

/*
 * Reads one XML text asset from Resources at Config/Config into a static dictionary that maps each
 * child element name of the root Config element to its inner text. Every getter builds the
 * dictionary on first use, so Init only moves that cost earlier.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace Game.Core {
	
	// Simple config reader
	// Usage:
	// -	string configText = Game.Core.Config.GetString ("___texts/HowToEmpty");
	// -	float configTimer = Game.Core.Config.GetFloat ("___config/Timer.Politre");
	// -	float configReward = Game.Core.Config.GetInt ("___config/Reward.Politre");
	
	public class Config {
		static string configFile = "Config";
		static Dictionary<string,string> dictionary;
		
		public Config () {}
		
		public static void Init () {
			if (dictionary == null) InitDictionary ();
		}
		
		public static string GetString (string key) {
			if (dictionary == null) InitDictionary ();
			if (dictionary.ContainsKey (key)) {
				return dictionary [key];
			} else {
				// A missing key returns the key in square brackets, so "Intro" comes back as
				// "[Intro]" and never as null.
				return "[" + key + "]"; 
			}
		}
		
		public static float GetFloat (string key) {
			if (dictionary == null) InitDictionary ();
			if (dictionary.ContainsKey (key)) {
				// float.Parse uses the invariant culture and throws on malformed text. Only a
				// missing key falls back to 0.
				return float.Parse (dictionary [key], System.Globalization.CultureInfo.InvariantCulture);
			} else {
				return 0.0f ;
			}
		}
		
		public static int GetInt (string key) {
			if (dictionary == null) InitDictionary ();
			if (dictionary.ContainsKey (key)) {
				// int.Parse uses the current culture and throws on malformed text; only a missing
				// key gives 0.
				return int.Parse (dictionary [key]);
			} else {
				return 0;
			}
		}
		
		static void InitDictionary () {
			// The dictionary is assigned before the load, so a missing asset or bad XML leaves it
			// empty but non-null, and later calls never retry the load.
			dictionary = new Dictionary<string, string> ();
			TextAsset config = Resources.Load ("Config/" + configFile, typeof(TextAsset)) as TextAsset;
			if (config == null) {
				Debug.LogError ("Nelze nacist konfiguraci z: " + configFile);
				return;
			}
			ParseXML (config.text);	
		}
		
		static void ParseXML (string xmlText) {
			try {
				XmlDocument xmlDocument = new XmlDocument ();
				xmlDocument.LoadXml (xmlText);
				XmlNodeList items = xmlDocument.SelectNodes ("./Config/*");
				for (int i = 0; i < items.Count; i ++) {
					// Add throws on a repeated element name, and the catch below then ends the
					// loop. Entries before the duplicate stay and later ones are lost.
					dictionary.Add (items [i].Name, items [i].InnerText);
				}
			} catch (System.Exception ex) {
				Debug.LogError ("Chyba nacitani konfigurace: " + configFile + " (" + ex.Message + ")");
			}
		}
	}
}

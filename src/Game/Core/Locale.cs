/*
 * Loads a localisation table from an XML resource named after the current locale and answers
 * string, float and int lookups from it. The table is built lazily on the first lookup or Init,
 * and rebuilt whenever CurrentLocale changes to a different value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Game.Core
{
	public class Locale
	{
		/// <summary>
		/// Default locale, also used as the resource name under Locale/.
		/// </summary>
		private static string currentLocale = "cs_CZ";
		private static Dictionary<string, string> dictionary;


		public static void Init () {
			if (dictionary == null) InitDictionary();
		}


		public static string CurrentLocale {
			get { return currentLocale; }
			set {
				if (currentLocale != value) {
					currentLocale = value;
					// Rebuilt at once so later lookups use the new language.
					InitDictionary();
				}
			}
		}

		public static string GetString (string key) {
			if (dictionary == null) InitDictionary();
			if (dictionary.ContainsKey(key)) return dictionary[key];
			// A missing key comes back bracketed, e.g. key Menu.Start gives [Menu.Start], so gaps
			// show on screen.
			return "[" + key + "]";
		}

		public static float GetFloat (string key) {
			if (dictionary == null) InitDictionary();
			// float.Parse uses the current culture and throws if the stored text is not a number.
			if (dictionary.ContainsKey(key)) return float.Parse(dictionary[key]);
			return 0;
		}

		public static int GetInt (string key) {
			if (dictionary == null) InitDictionary();
			if (dictionary.ContainsKey(key)) return int.Parse(dictionary[key]);
			return 0;
		}


		private static void InitDictionary () 
		{
			// An empty table is set before loading. If the load fails, the table stays empty and
			// is not retried, so GetString brackets every key.
			dictionary = new Dictionary<string, string>();

			TextAsset config = Resources.Load("Locale/" + currentLocale, typeof(TextAsset)) as TextAsset;
			if (config == null) {
				Debug.LogError("Nelze nacist lokalizaci pro: " + currentLocale);
				return;
			}
			ParseXML(config.text);
		}


		private static void ParseXML (string xmlText) {
			try {
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml(xmlText);
				// Each child element of the root Locale element becomes one entry, keyed by
				// element name with its inner text as value.
				System.Xml.XmlNodeList nodes = doc.SelectNodes("./Locale/*");
				for (int i = 0; i < nodes.Count; i++) {
					// Dictionary.Add throws on a repeated element name. The catch then stops
					// parsing, keeping the entries added before it.
					dictionary.Add(nodes[i].Name, nodes[i].InnerText);
				}
			}
			catch (System.Exception e) {
				Debug.LogError("Chyba nacitani lokalizace: " + currentLocale + " (" + e.Message + ")");
			}
		}
	}
}

/*
 * Parses the auto missions XML into locations, then objects, then tasks. The order is needed
 * because objects refer to locations and tasks refer to both. The from, to and objects attributes
 * are selectors: an empty value picks the whole list, a comma-separated id list picks those ids, a
 * leading "+" means the same, and a leading "-" picks everything except the listed ids. Malformed
 * XML, a missing attribute (its null node fails on .Value) or an unparsable number all throw, and
 * the one catch block turns any of these into a false result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

namespace Game.Core
{
	public class AutoMissionsXMLLoader
	{
		/// <summary>
		/// This field holds the message of the last exception caught while loading.
		/// </summary>
		private string errorMessage;

		public AutoMissionsXMLLoader() { }

		public bool LoadAutoMissionsXml(string xmlText, out List<AutoMissionLocation> missionLocations, out List<AutoMissionObject> missionObjects, out List<AutoMissionTask> missionTasks)
		{
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver set, the document does not fetch external resources such as
				// DTDs or external entities.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xmlText);

				// Each later parse receives the lists built before it, so selectors can only refer
				// to locations and objects in this same document.
				missionLocations = ParseMissionLocations(xmlDocument);
				missionObjects = ParseMissionObjects(xmlDocument, missionLocations);
				missionTasks = ParseMissionTasks(xmlDocument, missionLocations, missionObjects);
			}
			catch(Exception e)
			{
				// Out parameters must be assigned on every path. Setting all three to null means a
				// caller never receives a partly built set after a failure.
				missionLocations = null;
				missionObjects = null;
				missionTasks = null;
				errorMessage = e.Message;
				Debug.LogError(errorMessage);
				return false;
			}

			return true;
		}

		private List<AutoMissionLocation> ParseMissionLocations(XmlDocument xmlDocument)
		{
			List<AutoMissionLocation> missionLocations = new List<AutoMissionLocation>();

			// The path is relative to the document node, so the root element must be AutoMissions.
			// Location elements anywhere else are ignored, and if none are found the list is
			// empty.
			XmlNodeList locationNodes = xmlDocument.SelectNodes("./AutoMissions/Locations/Location");
			for(int i = 0; i < locationNodes.Count; i++)
			{
				missionLocations.Add(ParseAutoMissionLocation(locationNodes[i]));
			}

			return missionLocations;
		}

		private AutoMissionLocation ParseAutoMissionLocation(XmlNode locationNode)
		{
			// All five attributes are required. Weight is parsed with the invariant culture, so
			// "1.5" reads as one and a half on any device locale. From and To are kept here as raw
			// strings, whereas objects and tasks resolve theirs into location lists.
			return new AutoMissionLocation()
			{
				Id = int.Parse(locationNode.Attributes["id"].Value),
				Name = locationNode.Attributes["name"].Value,
				Weight = float.Parse(locationNode.Attributes["weight"].Value, CultureInfo.InvariantCulture),
                From = locationNode.Attributes["from"].Value,
                To = locationNode.Attributes["to"].Value
			};
		}

		private List<AutoMissionObject> ParseMissionObjects(XmlDocument xmlDocument, List<AutoMissionLocation> missionLocations)
		{
			List<AutoMissionObject> missionObjects = new List<AutoMissionObject>();

			XmlNodeList objectNodes = xmlDocument.SelectNodes("./AutoMissions/Objects/Object");
			for(int i = 0; i < objectNodes.Count; i++)
			{
				missionObjects.Add(ParseAutoMissionObject(objectNodes[i], missionLocations));
			}

			return missionObjects;
		}

		private AutoMissionObject ParseAutoMissionObject(XmlNode objectNode, List<AutoMissionLocation> missionLocations)
		{
			AutoMissionObject missionObject = new AutoMissionObject();
			missionObject.Id = int.Parse(objectNode.Attributes["id"].Value);
			missionObject.Text = objectNode.Attributes["text"].Value;
			missionObject.Weight = float.Parse(objectNode.Attributes["weight"].Value, CultureInfo.InvariantCulture);
			string from = objectNode.Attributes["from"].Value;
			string to = objectNode.Attributes["to"].Value;
			// Each selector is resolved against the full location list parsed just before.
			missionObject.From = FilterMissionLocations(from, missionLocations);
			missionObject.To = FilterMissionLocations(to, missionLocations);
			return missionObject;
		}

		private List<AutoMissionTask> ParseMissionTasks(XmlDocument xmlDocument, List<AutoMissionLocation> missionLocations, List<AutoMissionObject> missionObjects)
		{
			List<AutoMissionTask> missionTasks = new List<AutoMissionTask>();

			XmlNodeList taskNodes = xmlDocument.SelectNodes("./AutoMissions/Tasks/Task");
			for(int i = 0; i < taskNodes.Count; i++)
			{
				missionTasks.Add(ParseAutoMissionTask(taskNodes[i], missionLocations, missionObjects));
			}

			return missionTasks;
		}

		private AutoMissionTask ParseAutoMissionTask(XmlNode taskNode, List<AutoMissionLocation> missionLocations, List<AutoMissionObject> missionObjects)
		{
			AutoMissionTask missionTask = new AutoMissionTask();
			missionTask.Id = int.Parse(taskNode.Attributes["id"].Value);
			missionTask.Text = taskNode.Attributes["text"].Value;
			missionTask.Weight = float.Parse(taskNode.Attributes["weight"].Value, CultureInfo.InvariantCulture);
			string objects = taskNode.Attributes["objects"].Value;
			string from = taskNode.Attributes["from"].Value;
			string to = taskNode.Attributes["to"].Value;
			// Object ids are resolved against objects already parsed, and location selectors
			// against the master location list, just as for objects.
			missionTask.Objects = FilterMissionObjects(objects, missionObjects);
			missionTask.From = FilterMissionLocations(from, missionLocations);
			missionTask.To = FilterMissionLocations(to, missionLocations);
			return missionTask;
		}

		private List<AutoMissionLocation> FilterMissionLocations(string key, List<AutoMissionLocation> missionLocations)
		{
			// An empty selector returns the list passed in, not a copy. The task or object then
			// shares that list instance with the master list, so adding to or removing from one
			// changes the other.
			if(string.IsNullOrEmpty(key)) { return missionLocations; }

			bool inclusive = true;
			// Only one leading sign is stripped. A bare "+" or "-" therefore becomes an empty id
			// list, which selects nothing or everything respectively.
			if(key.StartsWith("+"))
			{
				key = key.Substring(1);
			}
			else if(key.StartsWith("-"))
			{
				inclusive = false;
				key = key.Substring(1);
			}

			// For locations with ids 1, 2 and 3, the selector "2,3" gives [2, 3] and "-2" gives
			// [1, 3]. The output always follows master list order, not selector order. Ids that no
			// location has are ignored, and a repeated id still adds its location only once.
			List<int> ids = ParseIds(key);

			List<AutoMissionLocation> output = new List<AutoMissionLocation>();
			for(int i = 0; i < missionLocations.Count; i++)
			{
				if(inclusive)
				{
					if(ids.Contains(missionLocations[i].Id))
					{
						output.Add(missionLocations[i]);
					}
				}
				else
				{
                    if(!ids.Contains(missionLocations[i].Id))
					{
						output.Add(missionLocations[i]);
					}
				}
			}

			return output;
		}

		private List<AutoMissionObject> FilterMissionObjects(string key, List<AutoMissionObject> missionObjects)
		{
			// This mirrors the location filter, with the same rules for empty selectors, prefixes
			// and ordering.
			if(string.IsNullOrEmpty(key)) { return missionObjects; }

			bool inclusive = true;
			if(key.StartsWith("+"))
			{
				key = key.Substring(1);
			}
			else if(key.StartsWith("-"))
			{
				inclusive = false;
				key = key.Substring(1);
			}

			List<int> ids = ParseIds(key);

			List<AutoMissionObject> output = new List<AutoMissionObject>();
			for(int i = 0; i < missionObjects.Count; i++)
			{
				if(inclusive)
				{
					if(ids.Contains(missionObjects[i].Id))
					{
						output.Add(missionObjects[i]);
					}
				}
				else
				{
					if(!ids.Contains(missionObjects[i].Id))
					{
						output.Add(missionObjects[i]);
					}
				}
			}

			return output;
		}

		private List<int> ParseIds(string ids)
		{
			// RemoveEmptyEntries skips doubled and trailing commas, so "1,,2," gives [1, 2].
			// int.Parse allows spaces around a number, but a non-numeric token throws and makes
			// the whole load fail.
			string[] tokens = ids.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
			List<int> output = new List<int>();
			for(int i = 0; i < tokens.Length; i++)
			{
				output.Add(int.Parse(tokens[i]));
			}

			return output;
		}
	}
}

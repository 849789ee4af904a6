/*
 * Loads two text resources from a Config folder under Resources: the first becomes a list of
 * mission points, the second becomes locations, objects and tasks. It then multiplies each
 * location's weight by the number of mission points whose layer equals that location's id.
 * Everything is kept in static lists that load lazily. Reading any list property while the
 * initialized flag is false runs Init. The flag is set only when both loads succeed, so after a
 * failure the next read tries again and can return a null or partly filled list.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Traffic;

namespace Game.Core
{
	/// <summary>
	/// A location's Id is matched against mission point layers when weights are scaled, and against
	/// id lists when objects and tasks choose their locations.
	/// </summary>
	public class AutoMissionLocation
	{
		/// <summary>
		/// The loader's object initializer replaces all five of these defaults.
		/// </summary>
		public AutoMissionLocation()
		{
			Id = -1;
			Name = string.Empty;
			Weight = 0;
			From = string.Empty;
			To = string.Empty;
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public float Weight { get; set; }
		public string From { get; set; }
		public string To { get; set; }
	}

	/// <summary>
	/// From and To hold the same location instances as the master location list, so the weight
	/// scaling done after loading is visible through them.
	/// </summary>
	public class AutoMissionObject
	{
		public AutoMissionObject()
		{
			Id = -1;
			Text = string.Empty;
			Weight = 0;
			From = new List<AutoMissionLocation>();
			To = new List<AutoMissionLocation>();
		}

		public int Id { get; set; }
		public string Text { get; set; }
		public float Weight { get; set; }
		public List<AutoMissionLocation> From { get; set; }
		public List<AutoMissionLocation> To { get; set; }
	}

	/// <summary>
	/// Objects, From and To hold the same instances as the master object and location lists, chosen
	/// by the selector attributes of the task element.
	/// </summary>
	public class AutoMissionTask
	{
		public AutoMissionTask()
		{
			Id = -1;
			Text = string.Empty;
			Weight = 0;
			Objects = new List<AutoMissionObject>();
			From = new List<AutoMissionLocation>();
			To = new List<AutoMissionLocation>();
		}

		public int Id { get; set; }
		public string Text { get; set; }
		public float Weight { get; set; }
		public List<AutoMissionObject> Objects { get; set; }
		public List<AutoMissionLocation> From { get; set; }
		public List<AutoMissionLocation> To { get; set; }
	}

	// auto missions configuration
	public class AutoMissions
	{
		/// <summary>
		/// These are resource names relative to a Config folder under Resources. They are public
		/// and static, so they must be set before the first Init to take effect.
		/// </summary>
		public static string MissionPointsConfigFile = "MissionPoints";
		public static string AutoMissionsConfigFile = "AutoMissions";

		private static List<MissionPoint> missionPoints;
		private static List<AutoMissionLocation> missionLocations;
		private static List<AutoMissionObject> missionObjects;
		private static List<AutoMissionTask> missionTasks;
		/// <summary>
		/// Only Init writes this flag, and it stays false until both files have loaded.
		/// </summary>
		private static bool initialized = false;

		public static bool Initialized { get { return initialized; } }
		/// <summary>
		/// Each getter runs Init on every read until initialization succeeds.
		/// </summary>
		public static List<MissionPoint> MissionPoints { get { if(!initialized) { Init(); } return missionPoints; } }
		public static List<AutoMissionLocation> MissionLocations { get { if(!initialized) { Init(); } return missionLocations; } }
		public static List<AutoMissionObject> MissionObjects { get { if(!initialized) { Init(); } return missionObjects; } }
		public static List<AutoMissionTask> MissionTasks { get { if(!initialized) { Init(); } return missionTasks; } }

		public static void Init()
		{
			// The && short-circuits, so the auto missions file is not read when mission points
			// fail to load. Weight scaling runs last because it needs both mission points and
			// locations.
			initialized = InitMissionPoints() && InitAutoMissions();
			if(initialized)
			{
				UpdateLocationWeights();
			}
		}

		private static bool InitMissionPoints()
		{
			string filePath = "Config/" + MissionPointsConfigFile;
			// The path has no extension and is looked up under a Resources folder; a missing asset
			// gives null.
			TextAsset file = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
			if(file == null)
			{
				Debug.LogError("Error loading text asset " + filePath);
				return false;
			}

			IModelLoader loader = new XMLModelLoader();
			Model model = loader.LoadModelXml(file.text);
			if(model == null)
			{
				Debug.LogError("Error parsing model from text asset " + filePath);
				return false;
			}

			// On success this replaces the whole list, so calling Init again rebuilds it from
			// scratch.
			missionPoints = TrafficMissionPointsToMissionPoints(model.MissionPoints);
			return true;
		}

		private static List<MissionPoint> TrafficMissionPointsToMissionPoints(List<Game.Traffic.MissionPoint> trafficMissionPoints)
		{
			List<MissionPoint> missionPoints = new List<MissionPoint>();
			for(int i = 0; i < trafficMissionPoints.Count; i++)
			{
				// Every point is converted to the MissionTarget type with its description. Layer
				// is copied separately after the point is built, and the weight counts group
				// points by it.
				MissionPoint mp = new MissionPoint(trafficMissionPoints[i].Position, MissionPointType.MissionTarget, trafficMissionPoints[i].Description, null);
				mp.Layer = trafficMissionPoints[i].Layer;
				missionPoints.Add(mp);
			}

			return missionPoints;
		}

		private static bool InitAutoMissions()
		{
			string filePath = "Config/" + AutoMissionsConfigFile;
			TextAsset file = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
			if(file == null)
			{
				Debug.LogError("Error loading text asset " + filePath);
				return false;
			}

			AutoMissionsXMLLoader loader = new AutoMissionsXMLLoader();
			// On failure the loader sets all three lists to null. They stay null until a later
			// Init succeeds.
			return loader.LoadAutoMissionsXml(file.text, out missionLocations, out missionObjects, out missionTasks);
		}

		private static void UpdateLocationWeights()
		{
			// update the locations weight wheigh the number of locations of each kind,
			// to avoid missions start/end that are clustered in the same place,
			// as town, deposits and stations
			for(int i = 0; i < missionLocations.Count; i++)
			{
				// For example, a location with weight 2 and five points in the layer equal to its
				// id ends up with weight 10. A location whose id matches no layer gets weight 0.
				// Each Init parses fresh location objects, so the scaling is applied once per
				// load.
				missionLocations[i].Weight *= GetNumberOfMissionPointsInLayer(missionLocations[i].Id);
			}
		}

		/// <summary>
		/// This is a linear count over all mission points, and it returns 0 when the layer has
		/// none.
		/// </summary>
		private static int GetNumberOfMissionPointsInLayer(int layer)
		{
			int result = 0;
			for(int i = 0; i < missionPoints.Count; i++)
			{
				if(missionPoints[i].Layer == layer) { result++; }
			}

			return result;
		}
	}
}

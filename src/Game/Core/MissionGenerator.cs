/*
 * Builds missions for the player: simple missions are assembled at random from the AutoMissions
 * tables, and complex missions are picked from a given list, with a preference for ones the user
 * profile has not played. A simple mission comes from a chain of weighted draws. First a task is
 * drawn, then an object of that task, then a start and an end location that both allow, and
 * finally concrete mission points on those locations' layers that lie away from the active
 * checkpoints. Any draw that finds nothing ends the attempt with null, and the retrying overload
 * repeats attempts until one succeeds. The generator keeps no state of its own between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Game.Utils;
using Game.User;

namespace Game.Core
{
	public class MissionGenerator
	{
		public MissionGenerator ()
		{
		}

        /// <summary>
        /// Makes up to recursiveLimit independent attempts and returns the first non-null mission;
        /// a limit of zero or less returns null without trying. Each attempt redraws everything
        /// from the task down, so a failed draw can succeed on the next attempt.
        /// </summary>
        public Mission GenerateSimpleMission(List<Vector3> activeCheckpoints, int recursiveLimit)
        {
            for (int i = 0; i < recursiveLimit; i++)
            {
                Mission generatedMission = GenerateSimpleMission(activeCheckpoints);
                if (generatedMission != null)
                    return generatedMission;
            }
            return null;
        }

        public Mission GenerateSimpleMission(List<Vector3> activeCheckpoints)
        {
            // The AutoMissions tables are initialised lazily on the first generation, so callers
            // need not set them up beforehand.
            if (!AutoMissions.Initialized)
                AutoMissions.Init();

            // randomly pick missionTask
            AutoMissionTask missionTask = GetRandomMissionTask(AutoMissions.MissionTasks);
            if (missionTask == null)
                return null;
            // get locations that can happen
            List<AutoMissionLocation> fromLocations = new List<AutoMissionLocation>(missionTask.From);
            List<AutoMissionLocation> toLocations = new List<AutoMissionLocation>(missionTask.To);

            // randomly pick missionObject
            AutoMissionObject missionObject = GetRandomMissionObject(missionTask.Objects);
            if (missionObject == null)
                return null;
            // get locations that can happen
            LocationsIntersection(fromLocations, missionObject.From);
            LocationsIntersection(toLocations, missionObject.To);

            // randomly pick location
            AutoMissionLocation fromLocation = GetRandomMissionLocation(fromLocations);
            if (fromLocation == null)
                return null;
            AutoMissionLocation toLocation = GetRandomMissionLocation(toLocations);
            if (toLocation == null)
                return null;

            // randomly pick destinations
            MissionPoint fromMissionPoint;
            MissionPoint toMissionPoint;
            // The location Ids are used as the mission point layer numbers to search.
            GetRandomMissionPoints(activeCheckpoints, fromLocation.Id, toLocation.Id, out fromMissionPoint, out toMissionPoint);
            if (fromMissionPoint == null || toMissionPoint == null)
                return null;

            return BuildMission(missionTask, missionObject, fromLocation, toLocation, fromMissionPoint, toMissionPoint);
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise it picks uniformly among missions whose
        /// Id the current user profile has not played, and it picks among all of them only when
        /// every one has been played. Random.Range with int bounds excludes the upper bound, so the
        /// index stays in range.
        /// </summary>
        public Mission GenerateComplexMission(List<Mission> complexMissions)
        {
            if (complexMissions == null || complexMissions.Count == 0)
                return null;

            var unplayedMissions = new List<int>();
            // find non-played missions
            for (int i = 0; i < complexMissions.Count; i++)
            {
                if (!UserManager.Instance.UserProfile.MissionPlayed(complexMissions[i].Id))
                    unplayedMissions.Add(i);
            }

            int missionIndex = -1;
            if (unplayedMissions.Count == 0)
            {
                missionIndex = UnityEngine.Random.Range(0, complexMissions.Count);
            }
            else
            {
                int pickUnplayedMissionIndex = UnityEngine.Random.Range(0, unplayedMissions.Count);
                missionIndex = unplayedMissions[pickUnplayedMissionIndex];
            }
            return complexMissions[missionIndex];
        }

        /// <summary>
        /// The three weighted pickers share one pattern: each entry goes into a WeightedRandom with
        /// its Weight, and the drawn object is cast back; a null draw, or an object of another
        /// type, comes back as null.
        /// </summary>
        private AutoMissionLocation GetRandomMissionLocation(List<AutoMissionLocation> missionLocations)
        {
            var idGenerator = new WeightedRandom();
            for (int i = 0; i < missionLocations.Count; i++)
                idGenerator.Add(missionLocations[i].Weight, missionLocations[i]);
            var result = idGenerator.Random();
            if (result == null)
                return null;
            return result as AutoMissionLocation;
        }

        private AutoMissionTask GetRandomMissionTask(List<AutoMissionTask> missionTasks)
        {
            var idGenerator = new WeightedRandom();
            for (int i = 0; i < missionTasks.Count; i++)
                idGenerator.Add(missionTasks[i].Weight, missionTasks[i]);
            var result = idGenerator.Random();
            if (result == null)
                return null;
            return result as AutoMissionTask;
        }

        private AutoMissionObject GetRandomMissionObject(List<AutoMissionObject> missionObjects)
        {
            var idGenerator = new WeightedRandom();
            for (int i = 0; i < missionObjects.Count; i++)
                idGenerator.Add(missionObjects[i].Weight, missionObjects[i]);
            var result = idGenerator.Random();
            if (result == null)
                return null;
            return result as AutoMissionObject;
        }

        /// <summary>
        /// Removes in place every source entry not contained in intersectsWith, walking backwards
        /// so RemoveAt never shifts an entry not yet visited; surviving entries keep their order.
        /// </summary>
        private void LocationsIntersection(List<AutoMissionLocation> source, List<AutoMissionLocation> intersectsWith)
        {
            for (int i = source.Count - 1; i >= 0; i--)
            {
                if (!intersectsWith.Contains(source[i]))
                    source.RemoveAt(i);
            }
        }

        /// <summary>
        /// Turns the drawn pieces into a one-step mission with Id -1 and difficulty 1: the start
        /// point is retyped as a simple-mission start and the end point as the target of the only
        /// step. Both points are retyped in place.
        /// </summary>
        private Mission BuildMission(AutoMissionTask missionTask, AutoMissionObject missionObject, AutoMissionLocation fromLocation, AutoMissionLocation toLocation, MissionPoint fromMissionPoint, MissionPoint toMissionPoint)
        {
            int id = -1;
            string missionName = Locale.GetString("AutoMission.MissionName");
            string description = GenerateMissionDescription(missionTask, missionObject, fromLocation, toLocation, fromMissionPoint, toMissionPoint);
            int reward = GenerateMissionReward(fromMissionPoint, toMissionPoint);
            int difficulty = 1;
            fromMissionPoint.Type = MissionPointType.SimpleMissionStart;
            toMissionPoint.Type = MissionPointType.MissionTarget;
            var missionStep = new MissionStep(toMissionPoint, string.Empty, -1, 1);
            // The initializer calls Add on the MissionSteps list the new Mission already holds
            // rather than assigning a new list.
            return new Mission(id, fromMissionPoint, missionName, description, reward, difficulty)
            {
                MissionSteps = { missionStep }
            };
        }

        /// <summary>
        /// Joins the task text with the object text, the start location's From, the start point
        /// description, the end location's To and the end point description, one space between
        /// each; empty or null parts are skipped and a period ends it. For example, task text "T"
        /// with only the object text "O" set gives "T O.".
        /// </summary>
        public string GenerateMissionDescription(AutoMissionTask missionTask, AutoMissionObject missionObject, AutoMissionLocation fromLocation, AutoMissionLocation toLocation, MissionPoint fromMissionPoint, MissionPoint toMissionPoint)
        {
            string result = missionTask.Text;
            if (!string.IsNullOrEmpty(missionObject.Text))
                result += " " + missionObject.Text;
            if (!string.IsNullOrEmpty(fromLocation.From))
                result += " " + fromLocation.From;
            if (!string.IsNullOrEmpty(fromMissionPoint.Description))
                result += " " + fromMissionPoint.Description;
            if (!string.IsNullOrEmpty(toLocation.To))
                result += " " + toLocation.To;
            if (!string.IsNullOrEmpty(toMissionPoint.Description))
                result += " " + toMissionPoint.Description;
            return result + ".";
        }

        /// <summary>
        /// Pays 750 per hundred units of straight-line distance, rounded by Mathf.RoundToInt. For
        /// example, 1234 units gives 12.34, which rounds to 12, so the reward is 9000. Generated
        /// missions are at least 500 units apart, so they earn at least 5 x 750 = 3750.
        /// </summary>
        public int GenerateMissionReward(MissionPoint fromMissionPoint, MissionPoint toMissionPoint)
        {
            float distance = Vector3.Distance(fromMissionPoint.Position, toMissionPoint.Position);
            int reward = Mathf.RoundToInt(distance / 100f) * 750;
            return reward;
        }

        /// <summary>
        /// Both outputs start null and stay null when either layer has no eligible point, so the
        /// caller only tests for null. The start is drawn uniformly, and end candidates closer than
        /// 500 units to it are dropped, which also drops the start itself when both locations share
        /// a layer.
        /// </summary>
        private void GetRandomMissionPoints(List<Vector3> activeCheckpoints, int fromLayer, int toLayer, out MissionPoint fromMissionPoint, out MissionPoint toMissionPoint)
        {
            fromMissionPoint = null;
            toMissionPoint = null;
            var fromLayerMissionPoints = GetLayerMissionPoints(fromLayer, activeCheckpoints);
            var toLayerMissionPoints = GetLayerMissionPoints(toLayer, activeCheckpoints);
            if (fromLayerMissionPoints.Count == 0)
                return;
            fromMissionPoint = fromLayerMissionPoints[UnityEngine.Random.Range(0, fromLayerMissionPoints.Count)].Duplicate();

            // Squared distances avoid square roots: 500 units squared is 250000.
            float minDistanceSqr = 500f * 500f;
            for (int i = toLayerMissionPoints.Count - 1; i >= 0; i--)
            {
                // Removing here leaves AutoMissions.MissionPoints untouched, because
                // GetLayerMissionPoints returns a fresh list.
                float distanceSqr = (fromMissionPoint.Position - toLayerMissionPoints[i].Position).sqrMagnitude;
                if (distanceSqr < minDistanceSqr)
                    toLayerMissionPoints.RemoveAt(i);
            }
            if (toLayerMissionPoints.Count == 0)
                return;
            toMissionPoint = toLayerMissionPoints[UnityEngine.Random.Range(0, toLayerMissionPoints.Count)].Duplicate();
        }

        /// <summary>
        /// Collects points on the given layer whose nearest active checkpoint is at least 300 units
        /// away (90000 squared). With no active checkpoints the nearest distance is float.MaxValue,
        /// so every point on the layer qualifies.
        /// </summary>
        private List<MissionPoint> GetLayerMissionPoints(int layer, List<Vector3> activeCheckpoints)
        {
            var missionPoints = new List<MissionPoint>();
            float minCheckpointDistanceSqr = 300f * 300f;
            var allMissionPoints = AutoMissions.MissionPoints;
            for (int i = 0; i < allMissionPoints.Count; i++)
            {
                if (allMissionPoints[i].Layer == layer)
                {
                    // check if it is far enough from activeCheckpoints
                    float closestCheckpoint = GetClosestDistanceSqr(allMissionPoints[i].Position, activeCheckpoints);
                    if (closestCheckpoint >= minCheckpointDistanceSqr)
                        missionPoints.Add(allMissionPoints[i]);
                }
            }
            return missionPoints;
        }

        /// <summary>
        /// Returns the smallest squared distance from position to any checkpoint, or float.MaxValue
        /// for an empty list.
        /// </summary>
        private float GetClosestDistanceSqr(Vector3 position, List<Vector3> activeCheckpoints)
        {
            float result = float.MaxValue;
            for (int i = 0; i < activeCheckpoints.Count; i++)
            {
                float distance = (position - activeCheckpoints[i]).sqrMagnitude;
                if (distance < result)
                    result = distance;
            }
            return result;
        }
	}	
}

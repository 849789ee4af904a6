/*
 * Reads missions from XML into Mission objects from a file path, from a string, or from an already
 * parsed node. The first two expect a Missions root with Mission children and turn any exception
 * during loading or parsing into a logged error, a stored message and a null result. The node
 * entry reads the Mission children of the given node and lets exceptions propagate. Each mission
 * is parsed field by field through a chain of helpers down to mission points and vectors, in the
 * layout the XML saver writes.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Core
{
    /// <summary>
    /// Handles all missions loading from XML.
    /// </summary>
    public class XMLMissionLoader : IMissionLoader
    {
        /// <summary>
        /// Message of the last load failure; set by the two catching entry points and never
        /// cleared.
        /// </summary>
        private string errorMessage;

        public XMLMissionLoader()
        {
            // bez parametru
        }


        public List<Mission> LoadMissions(string filepath)
        {
            List<Mission> missions = null;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities that the
                // document references.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(filepath);
                missions = ParseMissions(xmlDocument);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Debug.LogError(errorMessage);
                return null;
            }
            return missions;
        }

        public List<Mission> LoadMissionsXml(string xmlText)
        {
            List<Mission> missions = null;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlText);
                missions = ParseMissions(xmlDocument);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Debug.LogError(errorMessage);
                return null;
            }
            return missions;
        }

        public List<Mission> LoadMissionsXmlNode(XmlNode missionsNode)
        {
            var missions = new List<Mission>();
            XmlNodeList missionNodes = missionsNode.SelectNodes("./Mission");
            for (int i = 0; i < missionNodes.Count; i++)
                missions.Add(ParseMission(missionNodes[i]));
            return missions;
        }


        private List<Mission> ParseMissions(XmlDocument xmlDocument)
        {
            var missions = new List<Mission>();
            XmlNodeList missionNodes = xmlDocument.SelectNodes("./Missions/Mission");
            for (int i = 0; i < missionNodes.Count; i++)
                missions.Add(ParseMission(missionNodes[i]));
            return missions;
        }

        /// <summary>
        /// Every child element is required: a missing one makes SelectSingleNode return null and
        /// the InnerText read throws, and non-integer text makes int.Parse throw, so one bad
        /// mission fails the whole load.
        /// </summary>
        private Mission ParseMission(XmlNode missionNode)
        {
            MissionPoint startPoint = ParseMissionPoint(missionNode.SelectSingleNode("./StartPoint"));
            startPoint.Type = MissionPointType.ComplexMissionStart;  // nastav typ
            int id = int.Parse(missionNode.SelectSingleNode("./Id").InnerText);
            string missionName = missionNode.SelectSingleNode("./MissionName").InnerText;
            string description = missionNode.SelectSingleNode("./Description").InnerText;
            int reward = int.Parse(missionNode.SelectSingleNode("./Reward").InnerText);
            int difficulty = int.Parse(missionNode.SelectSingleNode("./Difficulty").InnerText);
            Mission mission = new Mission(id, startPoint, missionName, description, reward, difficulty);
            // MissionSteps is replaced by the parsed list.
            mission.MissionSteps = ParseMissionSteps(missionNode.SelectSingleNode("./MissionSteps"));
            return mission;
        }

        private List<MissionStep> ParseMissionSteps(XmlNode stepsNode)
        {
            var missionSteps = new List<MissionStep>();
            XmlNodeList stepNodes = stepsNode.SelectNodes("./MissionStep");
            for (int i = 0; i < stepNodes.Count; i++)
                missionSteps.Add(ParseMissionStep(stepNodes[i]));
            return missionSteps;
        }

        private MissionStep ParseMissionStep(XmlNode stepNode)
        {
            MissionPoint targetPoint = ParseMissionPoint(stepNode.SelectSingleNode("./TargetPoint"));
            string message = stepNode.SelectSingleNode("./Message").InnerText;
            int timeLimit = int.Parse(stepNode.SelectSingleNode("./TimeLimit").InnerText);
            int timeLimitSteps = int.Parse(stepNode.SelectSingleNode("./TimeLimitSteps").InnerText);
            return new MissionStep(targetPoint, message, timeLimit, timeLimitSteps);
        }

        /// <summary>
        /// Limitations holds enum names separated by commas, as the saver writes them. An empty
        /// element gives an empty list, and a name that is not a MissionPointLimitation member
        /// makes Enum.Parse throw.
        /// </summary>
        private MissionPoint ParseMissionPoint(XmlNode pointNode)
        {
            Vector3 position = ParseVector3(pointNode.SelectSingleNode("./Position"));
            MissionPointType type = MissionPointType.MissionTarget;  // doplnuje se v aplikaci
            string description = pointNode.SelectSingleNode("./Description").InnerText;
            var limitations = new List<MissionPointLimitation>();
            string limitationsText = pointNode.SelectSingleNode("./Limitations").InnerText;
            if (!string.IsNullOrEmpty(limitationsText))
            {
                string[] parts = limitationsText.Split(new[] { ',' });
                for (int i = 0; i < parts.Length; i++)
                {
                    var limitation = (MissionPointLimitation)Enum.Parse(typeof(MissionPointLimitation), parts[i]);
                    limitations.Add(limitation);
                }
            }
            return new MissionPoint(position, type, description, limitations);
        }


        private Vector3 ParseVector3(XmlNode vector3Node)
        {
            // Values are read with the invariant culture first, falling back to the current
            // culture for files written with a locale-specific decimal separator.
            float x = Utils.XmlUtils.ParseFloat(vector3Node.SelectSingleNode("./X").InnerText);
            float y = Utils.XmlUtils.ParseFloat(vector3Node.SelectSingleNode("./Y").InnerText);
            float z = Utils.XmlUtils.ParseFloat(vector3Node.SelectSingleNode("./Z").InnerText);
            return new Vector3(x, y, z);
        }

    }
}

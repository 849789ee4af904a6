/*
 * Writes missions to an XML file in the layout the XML loader reads back. Nested generators first
 * build the whole document in a StringBuilder, and only then is it written to disk in UTF-8. Each
 * generator writes its own start and end tags and passes its indentation plus TabSize to its
 * children. Free text such as names, descriptions and messages goes inside CDATA sections, while
 * numbers, vectors and limitation lists are written as plain text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Game.Core
{
    /// <summary>
    /// Handles all missions saving to XML.
    /// </summary>
    public class XMLMissionSaver : IMissionSaver
    {
        /// <summary>
        /// Spaces added per nesting level: Mission sits at 4 and its fields at 8, a MissionStep at
        /// 12, a TargetPoint's Position at 20, and its X, Y and Z at 24.
        /// </summary>
        public const int TabSize = 4;
        /// <summary>
        /// Message of the last write failure; never cleared.
        /// </summary>
        private string errorMessage;

        public XMLMissionSaver()
        {
            // bez parametru
        }

        /// <summary>
        /// Returns true once the text is written, and false after logging if opening or writing the
        /// file throws. The XML is built before the try block, so an exception while building it
        /// reaches the caller instead. FileMode.Create replaces any existing file, and the finally
        /// block closes the writer, and with it the file, on both paths.
        /// </summary>
        public bool SaveMissions(List<Mission> missions, string filepath)
        {
            string xmlText = GenerateXml(missions);
            StreamWriter writer = null;
            try
            {
                // Encoding.UTF8 also writes a byte order mark before the text.
                writer = new StreamWriter(File.Open(filepath, FileMode.Create), Encoding.UTF8);
                writer.Write(xmlText);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Debug.LogError(errorMessage);
                return false;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return true;
        }

        private string GenerateXml(List<Mission> missions)
        {
            var xmlText = new StringBuilder();
            // The declaration matches the UTF-8 encoding the writer uses.
            xmlText.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            xmlText.AppendLine("<Missions>");
            for (int i = 0; i < missions.Count; i++)
                GenerateMission(xmlText, missions[i], TabSize);
            xmlText.AppendLine("</Missions>");
            return xmlText.ToString();
        }

        private void GenerateMission(StringBuilder xmlText, Mission mission, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("<Mission>");
            GenerateCustomTag(xmlText, "Id", mission.Id.ToString(), leadingSpaces + TabSize, false);
            GenerateMissionPoint(xmlText, "StartPoint", mission.StartPoint, leadingSpaces + TabSize);
            GenerateCustomTag(xmlText, "MissionName", mission.MissionName, leadingSpaces + TabSize, true);
            GenerateCustomTag(xmlText, "Description", mission.Description, leadingSpaces + TabSize, true);
            GenerateCustomTag(xmlText, "Reward", mission.Reward.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "Difficulty", mission.Difficulty.ToString(), leadingSpaces + TabSize, false);
            GenerateMissionSteps(xmlText, mission.MissionSteps, leadingSpaces + TabSize);
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("</Mission>");
        }

        private void GenerateMissionSteps(StringBuilder xmlText, List<MissionStep> missionSteps, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("<MissionSteps>");
            for (int i = 0; i < missionSteps.Count; i++)
                GenerateMissionStep(xmlText, missionSteps[i], leadingSpaces + TabSize);
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("</MissionSteps>");
        }

        private void GenerateMissionStep(StringBuilder xmlText, MissionStep missionStep, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("<MissionStep>");
            GenerateMissionPoint(xmlText, "TargetPoint", missionStep.TargetPoint, leadingSpaces + TabSize);
            GenerateCustomTag(xmlText, "Message", missionStep.Message, leadingSpaces + TabSize, true);
            GenerateCustomTag(xmlText, "TimeLimit", missionStep.TimeLimit.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "TimeLimitSteps", missionStep.TimeLimitSteps.ToString(), leadingSpaces + TabSize, false);
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("</MissionStep>");
        }

        private void GenerateMissionPoint(StringBuilder xmlText, string tag, MissionPoint missionPoint, int leadingSpaces)
        {
            // Limitations are joined with commas and no spaces, with a comma only before each
            // entry after the first, so [A, B] becomes "A,B", the form the loader splits; an empty
            // list writes an empty element.
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("<" + tag + ">");
            string limitationsText = string.Empty;
            for (int i = 0; i < missionPoint.Limitations.Count; i++)
            {
                if (limitationsText != string.Empty)
                    limitationsText += ",";
                limitationsText += missionPoint.Limitations[i].ToString();
            }
            GenerateVector3(xmlText, "Position", missionPoint.Position, leadingSpaces + TabSize);
            GenerateCustomTag(xmlText, "Description", missionPoint.Description, leadingSpaces + TabSize, true);
            GenerateCustomTag(xmlText, "Limitations", limitationsText, leadingSpaces + TabSize, false);
            GenerateSpaces(xmlText, leadingSpaces); xmlText.AppendLine("</" + tag + ">");
        }

        private void GenerateVector3(StringBuilder xmlText, string tag, Vector3 vector, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces); xmlText.Append("<"); xmlText.Append(tag); xmlText.AppendLine(">");
            // Floats are appended with the invariant culture, so the decimal separator is always
            // a point whatever the machine's culture.
            GenerateSpaces(xmlText, leadingSpaces + TabSize); xmlText.Append("<X>"); xmlText.Append(vector.x.ToString(CultureInfo.InvariantCulture)); xmlText.AppendLine("</X>");
            GenerateSpaces(xmlText, leadingSpaces + TabSize); xmlText.Append("<Y>"); xmlText.Append(vector.y.ToString(CultureInfo.InvariantCulture)); xmlText.AppendLine("</Y>");
            GenerateSpaces(xmlText, leadingSpaces + TabSize); xmlText.Append("<Z>"); xmlText.Append(vector.z.ToString(CultureInfo.InvariantCulture)); xmlText.AppendLine("</Z>");
            GenerateSpaces(xmlText, leadingSpaces); xmlText.Append("</"); xmlText.Append(tag); xmlText.AppendLine(">");
        }

        /// <summary>
        /// Writes one line: the indent, the start tag, the value optionally wrapped in CDATA, and
        /// the end tag. Without CDATA the value is appended as is, with no escaping of markup
        /// characters.
        /// </summary>
        private void GenerateCustomTag(StringBuilder xmlText, string tag, string value, int leadingSpaces, bool useCData)
        {
            GenerateSpaces(xmlText, leadingSpaces); xmlText.Append("<"); xmlText.Append(tag); xmlText.Append(">");
            if (useCData)
                xmlText.Append("<![CDATA[");
            xmlText.Append(value);
            if (useCData)
                xmlText.Append("]]>");
            xmlText.Append("</"); xmlText.Append(tag); xmlText.AppendLine(">");
        }

        /// <summary>
        /// Indentation is written as single spaces, one per count, so 0 adds nothing.
        /// </summary>
        private void GenerateSpaces(StringBuilder xmlText, int spacesCount)
        {
            for (int i = 0; i < spacesCount; i++)
                xmlText.Append(' ');
        }

    }
}

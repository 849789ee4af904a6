/*
 * Reads and writes pedestrian areas as XML nested as PedestrianAreas, PedestrianArea, Points,
 * Point, then X, Y and Z. The loader parses a file path or an XML string into a new list and
 * builds each area through SetPoints. Any exception becomes a logged message and a null result.
 * The saver builds the whole document in a StringBuilder with four-space indentation and
 * invariant-culture numbers, writes it as UTF-8, and returns false when writing fails.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;

namespace Game.TrafficSimulator
{
    /// <summary>
    /// Třída definující nahrávání XML dokumentu pro nastavení chodníkových obslužných systémů pro chodce.
    /// </summary>
    public class PedestrianAreasXMLLoader : IPedestrianAreasLoader
    {
        /// <summary>
        /// Message of the last failed load on this loader instance; it is also sent to the Unity
        /// log.
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Načti chodníkové obslužné systémy dle cesty
        /// </summary>
        /// <param name="filepath">cesta k souboru, ze kterého se má dokument načíst</param>
        /// <returns>načtený seznam chodníkových obslužných systémů, v případě selhání načítání null</returns>
        public List<PedestrianArea> LoadPedestrianAreas(string filepath)
        {
            List<PedestrianArea> pedestrianAreas = null;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the document.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(filepath);
                pedestrianAreas = ParsePedestrianAreas(xmlDocument);
            }
            catch (Exception e)
            {
                // Any parse or IO error ends here with null, including a Point missing an X, Y or
                // Z child, whose InnerText read throws. One bad point therefore fails the whole
                // load.
                errorMessage = e.Message;
                Debug.LogError(errorMessage);
                return null;
            }
            return pedestrianAreas;
        }

        /// <summary>
        /// Načti chodníkové obslužné systémy dle textu
        /// </summary>
        /// <param name="xmlText">xml text</param>
        /// <returns>načtený seznam chodníkových obslužných systémů, v případě selhání načítání null</returns>
        public List<PedestrianArea> LoadPedestrianAreasXml(string xmlText)
        {
            List<PedestrianArea> pedestrianAreas = null;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlText);
                pedestrianAreas = ParsePedestrianAreas(xmlDocument);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                Debug.LogError(errorMessage);
                return null;
            }
            return pedestrianAreas;
        }

        private List<PedestrianArea> ParsePedestrianAreas(XmlDocument xmlDocument)
        {
            List<PedestrianArea> pedestrianAreas = new List<PedestrianArea>();
            // The path is relative to the document node, so the root element must be named
            // PedestrianAreas. A different root yields an empty list, not an error.
            XmlNodeList nodeList = xmlDocument.SelectNodes("./PedestrianAreas/PedestrianArea");
            for (int i = 0; i < nodeList.Count; i++)
            {
                pedestrianAreas.Add(ParsePedestrianArea(nodeList[i]));
            }
            return pedestrianAreas;
        }

        private PedestrianArea ParsePedestrianArea(XmlNode areaNode)
        {
            PedestrianArea pedestrianArea = new PedestrianArea();
            // An area without a Points child passes null here, and the SelectNodes call on it
            // throws, failing the whole load.
            List<Vector3> points = ParsePedestrianAreaPoints(areaNode.SelectSingleNode("./Points"));
            pedestrianArea.SetPoints(points, true);
            return pedestrianArea;
        }

        private List<Vector3> ParsePedestrianAreaPoints(XmlNode pointsNode)
        {
            List<Vector3> points = new List<Vector3>();
            XmlNodeList nodeList = pointsNode.SelectNodes("./Point");
            for (int i = 0; i < nodeList.Count; i++)
            {
                points.Add(ParseVector3(nodeList[i]));
            }
            return points;
        }

        private Vector3 ParseVector3(XmlNode vector3Node)
        {
            Vector3 vector = new Vector3();
            // Values are read with the invariant culture, as the saver writes them, falling back to
            // the current culture for older files.
            vector.x = Utils.XmlUtils.ParseFloat(vector3Node.SelectSingleNode("./X").InnerText);
            vector.y = Utils.XmlUtils.ParseFloat(vector3Node.SelectSingleNode("./Y").InnerText);
            vector.z = Utils.XmlUtils.ParseFloat(vector3Node.SelectSingleNode("./Z").InnerText);
            return vector;
        }
    }

    /// <summary>
    /// Třída definující ukládání XML dokumentu pro nastavení chodníkových obslužných systémů pro chodce.
    /// </summary>
    public class PedestrianAreasXMLSaver : IPedestrianAreasSaver
    {
        /// <summary>
        /// Spaces per nesting level: areas sit at one level, Points at two, Point at three and
        /// coordinates at four.
        /// </summary>
        public const int TabSize = 4;
        private string errorMessage;

        /// <summary>
        /// Ulož chodníkové obslužné systémy dle cesty k souboru.
        /// </summary>
        /// <param name="pedestrianAreas">seznam chodníkových obslužných systémů k uložení</param>
        /// <param name="filepath">cesta k souboru, kam se má dokument literárně uložit</param>
        /// <returns>true pokud se podařilo uložit, jinak false</returns>
        public bool SavePedestrianAreas(List<PedestrianArea> pedestrianAreas, string filepath)
        {
            // The text is built before the try block, so an exception while generating it reaches
            // the caller instead of returning false.
            String xmlText = GenerateXml(pedestrianAreas);
            StreamWriter writer = null;
            try
            {
                // FileMode.Create truncates an existing file, and StreamWriter with Encoding.UTF8
                // writes a byte-order mark before the text.
                writer = new StreamWriter(File.Open(filepath, FileMode.Create), Encoding.UTF8);
                writer.Write(xmlText);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                Debug.LogError(errorMessage);
                return false;
            }
            finally
            {
                // Closing the writer also closes the file stream under it, whether or not the
                // write succeeded.
                if (writer != null)
                    writer.Close();
            }
            return true;
        }

        private string GenerateXml(List<PedestrianArea> pedestrianAreas)
        {
            StringBuilder sb = new StringBuilder();
            // The declaration states UTF-8 to match the writer's encoding.
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.AppendLine("<PedestrianAreas>");
            for (int i = 0; i < pedestrianAreas.Count; i++)
            {
                GeneratePedestrianArea(sb, pedestrianAreas[i], TabSize);
            }
            sb.AppendLine("</PedestrianAreas>");
            return sb.ToString();
        }

        private void GeneratePedestrianArea(StringBuilder xmlText, PedestrianArea pedestrianArea, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<PedestrianArea>");
            GeneratePoints(xmlText, pedestrianArea.Points, leadingSpaces + TabSize);
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</PedestrianArea>");
        }

        private void GeneratePoints(StringBuilder xmlText, List<Vector3> points, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Points>");
            for (int i = 0; i < points.Count; i++)
            {
                GenerateVector3(xmlText, "Point", points[i], leadingSpaces + TabSize);
            }
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Points>");
        }
        
        private void GenerateVector3(StringBuilder xmlText, string tag, Vector3 vector, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<");
            xmlText.Append(tag);
            xmlText.AppendLine(">");

            // Coordinates sit one level deeper than their Point tag. Example: 1.5 is written as
            // 1.5 even where the current culture would use a comma.
            GenerateSpaces(xmlText, leadingSpaces + TabSize);
            xmlText.Append("<X>");
            // Values are written with the invariant culture.
            xmlText.Append(vector.x.ToString(CultureInfo.InvariantCulture));
            xmlText.AppendLine("</X>");

            GenerateSpaces(xmlText, leadingSpaces + TabSize);
            xmlText.Append("<Y>");
            xmlText.Append(vector.y.ToString(CultureInfo.InvariantCulture));
            xmlText.AppendLine("</Y>");

            GenerateSpaces(xmlText, leadingSpaces + TabSize);
            xmlText.Append("<Z>");
            xmlText.Append(vector.z.ToString(CultureInfo.InvariantCulture));
            xmlText.AppendLine("</Z>");
            
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("</");
            xmlText.Append(tag);
            xmlText.AppendLine(">");
        }

        /// <summary>
        /// With useCData the value is wrapped in a CDATA section, so characters such as &lt; and
        /// &amp; pass through unescaped. Without it the value is appended as is and must already be
        /// valid XML text.
        /// </summary>
        private void GenerateCustomTag(StringBuilder xmlText, string tag, string value, int leadingSpaces, bool useCData)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<");
            xmlText.Append(tag);
            xmlText.Append(">");
            if (useCData)
                xmlText.Append("<![CDATA[");
            xmlText.Append(value);
            if (useCData)
                xmlText.Append("]]>");
            xmlText.Append("</");
            xmlText.Append(tag);
            xmlText.AppendLine(">");
        }

        private void GenerateSpaces(StringBuilder xmlText, int spacesCount)
        {
            for (int i = 0; i < spacesCount; i++)
                xmlText.Append(' ');
        }
    }
}

/*
 * Writes a traffic Model to an XML file in the layout that the matching loader reads. The whole
 * document is first built in memory by a tree of Generate methods that each append one element to
 * a shared StringBuilder, passing an indentation depth that grows by TabSize for each nesting
 * level. Only after the text is complete does SaveModel open the file and write it. Edges, traffic
 * lights and higher-priority links are stored as ids so the loader can rebuild the references, and
 * free-text fields are wrapped in CDATA.
 */
using System;
using System.Text;
using UnityEngine;
using System.IO;

namespace Game.Traffic
{
    public class XMLModelSaver : IModelSaver
    {
        /// <summary>
        /// Number of spaces added per nesting level; the top-level sections sit one level inside
        /// Model, at 4 spaces.
        /// </summary>
        public const int TabSize = 4;

        /// <summary>
        /// Holds the message of the most recent write failure; a successful save leaves it
        /// unchanged.
        /// </summary>
        string errorMessage;


        public XMLModelSaver()
        {
        }

        /// <summary>
        /// Returns true when the file was written and false when opening or writing failed.
        /// </summary>
        public bool SaveModel(Model model, string filepath)
        {
            // The full text is built before the file is opened; only the open and write below are
            // inside the try.
            string xml = GenerateXml(model);

            StreamWriter streamWriter = null;
            try
            {
                // FileMode.Create replaces any existing file, and Encoding.UTF8 also writes a
                // byte-order mark ahead of the text, which agrees with the encoding in the
                // declaration.
                streamWriter = new StreamWriter(File.Open(filepath, FileMode.Create), Encoding.UTF8);
                streamWriter.Write(xml);
            }
            catch (Exception e)
            {
                // set error state
                errorMessage = e.Message;
                Debug.LogError(errorMessage);

                return false;
            }
            finally
            {
                // Runs on both the success and failure paths, including after the catch has
                // returned false, so the file handle is released either way.
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Sections are written in the order graph, triggers, lights controllers, mission points.
        /// The loader finds each section by element name, so this order matters only for how the
        /// file reads.
        /// </summary>
        private string GenerateXml(Model model)
        {
            StringBuilder xmlText = new StringBuilder();

            // This declaration must stay first in the text, before any other content.
            xmlText.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            xmlText.AppendLine("<Model>");

            GenerateGraph(xmlText, model.Graph, TabSize);
            GenerateTriggers(xmlText, model.Triggers, TabSize);
			GenerateLightsControllers(xmlText, model.LightsControllers, TabSize);
            GenerateMissionPoints(xmlText, model.MissionPoints, TabSize);

            xmlText.AppendLine("</Model>");

            return xmlText.ToString();
        }

        /// <summary>
        /// Every list writer has this shape: opening tag at the current depth, one child per item
        /// one level deeper, closing tag at the current depth. An empty list still writes the
        /// wrapper element, which the loader needs in order to find the section.
        /// </summary>
        private void GenerateMissionPoints(StringBuilder xmlText, System.Collections.Generic.List<MissionPoint> missionPoints, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<MissionPoints>");

            for(int i = 0; i < missionPoints.Count; ++i)
            {
                GenerateMissionPoint(xmlText, missionPoints[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</MissionPoints>");
        }

        private void GenerateMissionPoint(StringBuilder xmlText, MissionPoint missionPoint, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<MissionPoint>");

            GenerateId(xmlText, missionPoint.Id, leadingSpaces + TabSize);
            GeneratePosition(xmlText, missionPoint.Position, leadingSpaces + TabSize);
            GenerateCustomTag(xmlText, "Layer", missionPoint.Layer.ToString(), leadingSpaces + TabSize, false);
            // Description is free text, so it goes into CDATA and may contain markup characters.
            GenerateCustomTag(xmlText, "Description", missionPoint.Description, leadingSpaces + TabSize, true);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</MissionPoint>");
        }

        /// <summary>
        /// Nodes are written before edges, matching the order in which the loader needs them.
        /// </summary>
        private void GenerateGraph(StringBuilder xmlText, Graph graph, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Graph>");
            
            GenerateNodes(xmlText, graph.Nodes, leadingSpaces + TabSize);
            GenerateEdges(xmlText, graph.Edges, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Graph>");
        }

        private void GenerateNodes(StringBuilder xmlText, System.Collections.Generic.List<Node> nodes, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Nodes>");

            for (int i = 0; i < nodes.Count; ++i)
            {
                GenerateNode(xmlText, nodes[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Nodes>");
        }

        private void GenerateNode(StringBuilder xmlText, Node node, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Node>");

            GenerateId(xmlText, node.Id, leadingSpaces + TabSize);
            GeneratePosition(xmlText, node.Position, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Node>");
        }

        private void GenerateEdges(StringBuilder xmlText, System.Collections.Generic.List<Edge> edges, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Edges>");

            for (int i = 0; i < edges.Count; ++i)
            {
                GenerateEdge(xmlText, edges[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Edges>");
        }

        /// <summary>
        /// Chooses the element name by the edge's runtime type; an edge that is neither a LineEdge
        /// nor a BezierEdge writes nothing at all.
        /// </summary>
        private void GenerateEdge(StringBuilder xmlText, Edge edge, int leadingSpaces)
        {
            LineEdge lineEdge = edge as LineEdge;
            BezierEdge bezierEdge = edge as BezierEdge;

            if (lineEdge != null)
            {
                GenerateLineEdge(xmlText, lineEdge, leadingSpaces);
            }
            else if (bezierEdge != null)
            {
                GenerateBezierEdge(xmlText, bezierEdge, leadingSpaces);
            }
        }

        /// <summary>
        /// Writes every field that the loader reads for a line edge. The loader looks children up
        /// by name, so their order here is free.
        /// </summary>
        private void GenerateLineEdge(StringBuilder xmlText, LineEdge edge, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<LineEdge>");

            GenerateId(xmlText, edge.Id, leadingSpaces + TabSize);
            GenerateCustomTag(xmlText, "LockTolerance", edge.LockTolerance.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "Layer", edge.Layer.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "SpeedLimit", edge.SpeedLimit.ToString(), leadingSpaces + TabSize, false);
            // Enum values are written by member name, which is the form the loader's Enum.Parse
            // expects.
            GenerateCustomTag(xmlText, "Indicator", edge.Indicator.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "LeftSide", edge.LeftSide.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "RightSide", edge.RightSide.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "ApproachSpeed", edge.ApproachSpeed.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "ApproachSpeedResetTime", edge.ApproachSpeedResetTime.ToString(), leadingSpaces + TabSize, false);
            // bool.ToString writes True or False, which bool.Parse reads back.
            GenerateCustomTag(xmlText, "IsStop", edge.IsStop.ToString(), leadingSpaces + TabSize, false);
            // Endpoints are stored as node ids, which the loader resolves against the node list
            // written above.
            GenerateCustomTag(xmlText, "StartNodeId", edge.StartNode.Id.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "EndNodeId", edge.EndNode.Id.ToString(), leadingSpaces + TabSize, false);

            // Stored as ids, because the loader can resolve these only once all edges are rebuilt.
            GenerateHigherPriorityEdges(xmlText, edge.HigherPriorityEdges, leadingSpaces + TabSize);
            GenerateTrafficLights(xmlText, edge.TrafficLights, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</LineEdge>");
        }

        /// <summary>
        /// Writes the same fields as a line edge plus the two tangents that shape the curve.
        /// </summary>
        private void GenerateBezierEdge(StringBuilder xmlText, BezierEdge edge, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<BezierEdge>");

            GenerateId(xmlText, edge.Id, leadingSpaces + TabSize);
            GenerateCustomTag(xmlText, "LockTolerance", edge.LockTolerance.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "Layer", edge.Layer.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "SpeedLimit", edge.SpeedLimit.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "Indicator", edge.Indicator.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "LeftSide", edge.LeftSide.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "RightSide", edge.RightSide.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "ApproachSpeed", edge.ApproachSpeed.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "ApproachSpeedResetTime", edge.ApproachSpeedResetTime.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "IsStop", edge.IsStop.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "StartNodeId", edge.StartNode.Id.ToString(), leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "EndNodeId", edge.EndNode.Id.ToString(), leadingSpaces + TabSize, false);
            
            // Produces StartTangent/Position and EndTangent/Position, the paths the loader reads.
            GenerateTangent(xmlText, "StartTangent", edge.StartTangent, leadingSpaces + TabSize);
            GenerateTangent(xmlText, "EndTangent", edge.EndTangent, leadingSpaces + TabSize);
            
            GenerateHigherPriorityEdges(xmlText, edge.HigherPriorityEdges, leadingSpaces + TabSize);
            GenerateTrafficLights(xmlText, edge.TrafficLights, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</BezierEdge>");
        }

        /// <summary>
        /// Writes the ids on one line, separated by commas. Edges with ids 4 and 12 give
        /// &lt;HigherPriorityEdges&gt;4,12&lt;/HigherPriorityEdges&gt;, and an empty list gives an
        /// empty element, which the loader reads as no edges.
        /// </summary>
        private void GenerateHigherPriorityEdges(StringBuilder xmlText, System.Collections.Generic.List<Edge> higherPriorityEdges, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<HigherPriorityEdges>");

            for (int i = 0; i < higherPriorityEdges.Count; ++i)
            {
                if (i != 0)
                {
                    xmlText.Append(",");
                }
                // The comma goes before every id except the first, so there is no trailing
                // separator.
                xmlText.Append(higherPriorityEdges[i].Id);
            }

            xmlText.AppendLine("</HigherPriorityEdges>");
        }

        /// <summary>
        /// Same comma-separated form as the higher-priority list, using each TrafficLights object's
        /// id field, which the loader matches against scene objects.
        /// </summary>
        private void GenerateTrafficLights(StringBuilder xmlText, System.Collections.Generic.List<TrafficSimulator.TrafficLights> trafficLights, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<TrafficLights>");

            for (int i = 0; i < trafficLights.Count; ++i)
            {
                if (i != 0)
                {
                    xmlText.Append(",");
                }
                xmlText.Append(trafficLights[i].id);
            }

            xmlText.AppendLine("</TrafficLights>");
        }

        private void GenerateLightsControllers(StringBuilder xmlText, System.Collections.Generic.List<LightsController> lightsControllers, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<LightsControllers>");

            for (int i = 0; i < lightsControllers.Count; ++i)
            {
                GenerateLightsController(xmlText, lightsControllers[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</LightsControllers>");
        }

        private void GenerateLightsController(StringBuilder xmlText, LightsController lightsController, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<LightsController>");

            GenerateId(xmlText, lightsController.Id, leadingSpaces + TabSize);
            GeneratePosition(xmlText, lightsController.Position, leadingSpaces + TabSize);
            // UserLabel is free text, so it is CDATA-wrapped.
            GenerateCustomTag(xmlText, "UserLabel", lightsController.UserLabel, leadingSpaces + TabSize, true);

            GenerateLightsControllerFrames(xmlText, lightsController.Frames, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</LightsController>");
        }

        /// <summary>
        /// Frames are written in list order, the only order information the loader keeps for them.
        /// </summary>
        private void GenerateLightsControllerFrames(StringBuilder xmlText, System.Collections.Generic.List<LightsFrame> frames, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Frames>");

            for (int i = 0; i < frames.Count; ++i)
            {
                GenerateLightsControllerFrame(xmlText, frames[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Frames>");
        }

        private void GenerateLightsControllerFrame(StringBuilder xmlText, LightsFrame frame, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Frame>");

            GenerateCustomTag(xmlText, "Delay", frame.Delay.ToString(), leadingSpaces + TabSize, false);
            // Code is free text and goes into CDATA, while Delay is a plain number.
            GenerateCustomTag(xmlText, "Code", frame.Code, leadingSpaces + TabSize, true);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Frame>");
        }

        private void GenerateTriggers(StringBuilder xmlText, System.Collections.Generic.List<Trigger> triggers, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Triggers>");

            for (int i = 0; i < triggers.Count; ++i)
            {
                GenerateTrigger(xmlText, triggers[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Triggers>");
        }

        private void GenerateTrigger(StringBuilder xmlText, Trigger trigger, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Trigger>");

            GenerateId(xmlText, trigger.Id, leadingSpaces + TabSize);
            GeneratePosition(xmlText, trigger.Position, leadingSpaces + TabSize);
            GenerateTriggerEvents(xmlText, trigger.Events, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Trigger>");
        }

        /// <summary>
        /// An empty event list still writes an empty TriggerEvents element, which the loader
        /// requires.
        /// </summary>
        private void GenerateTriggerEvents(StringBuilder xmlText, System.Collections.Generic.List<TriggerEvent> triggerEvents, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<TriggerEvents>");

            for (int i = 0; i < triggerEvents.Count; ++i)
            {
                GenerateTriggerEvent(xmlText, triggerEvents[i], leadingSpaces + TabSize);
            }

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</TriggerEvents>");
        }

        private void GenerateTriggerEvent(StringBuilder xmlText, TriggerEvent triggerEvent, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<TriggerEvent>");

            // Type is written without CDATA, so its text is appended unchanged; Code on the next
            // line is CDATA-wrapped.
            GenerateCustomTag(xmlText, "Type", triggerEvent.Type, leadingSpaces + TabSize, false);
            GenerateCustomTag(xmlText, "Code", triggerEvent.Code, leadingSpaces + TabSize, true);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</TriggerEvent>");
        }

        /// <summary>
        /// Writes X, Y and Z as separate child elements, one level deeper than the Position tag.
        /// </summary>
        private void GeneratePosition(StringBuilder xmlText, Vector3 position, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Position>");

            // X
            GenerateSpaces(xmlText, leadingSpaces + TabSize);
            xmlText.Append("<X>");
            // StringBuilder.Append(float) formats the value the same way float.ToString does.
            xmlText.Append(position.x);
            xmlText.AppendLine("</X>");

            // Y
            GenerateSpaces(xmlText, leadingSpaces + TabSize);
            xmlText.Append("<Y>");
            xmlText.Append(position.y);
            xmlText.AppendLine("</Y>");

            // Z
            GenerateSpaces(xmlText, leadingSpaces + TabSize);
            xmlText.Append("<Z>");
            xmlText.Append(position.z);
            xmlText.AppendLine("</Z>");

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Position>");
        }

        private void GenerateId(StringBuilder xmlText, int id, int leadingSpaces)
        {
            GenerateCustomTag(xmlText, "Id", id.ToString(), leadingSpaces, false);
        }

        /// <summary>
        /// Writes one element on a single line. With useCData the value is wrapped in a CDATA
        /// section; without it the value is appended unchanged. A null value appends nothing, which
        /// leaves an empty element or an empty CDATA section, and the loader reads either one back
        /// as an empty string.
        /// </summary>
        private void GenerateCustomTag(StringBuilder xmlText, string tag, string value, int leadingSpaces, bool useCData)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<");
            xmlText.Append(tag);
            xmlText.Append(">");

            if (useCData)
            {
                xmlText.Append("<![CDATA[");
                if (value != null)
                {
                    // A literal "]]>" would end the CDATA section early. It is split so that one
                    // section ends after "]]" and a new one starts with ">". For example, "a]]>b"
                    // becomes <![CDATA[a]]]]><![CDATA[>b]]>, whose inner text reads back as
                    // "a]]>b".
                    value = value.Replace("]]>", "]]]]><![CDATA[>");
                }
            }

            xmlText.Append(value);

            if (useCData)
            {
                xmlText.Append("]]>");
            }

            xmlText.Append("</");
            xmlText.Append(tag);
            xmlText.AppendLine(">");
        }

        /// <summary>
        /// Wraps a Position in an element named by tangentTag, adding one extra nesting level.
        /// </summary>
        private void GenerateTangent(StringBuilder xmlText, string tangentTag, Vector3 position, int leadingSpaces)
        {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<");
            xmlText.Append(tangentTag);
            xmlText.AppendLine(">");

            GeneratePosition(xmlText, position, leadingSpaces + TabSize);

            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("</");
            xmlText.Append(tangentTag);
            xmlText.AppendLine(">");
        }

        /// <summary>
        /// Appends spacesCount spaces; zero or a negative count appends nothing.
        /// </summary>
        private void GenerateSpaces(StringBuilder xmlText, int spacesCount)
        {
            for (int i = 0; i < spacesCount; ++i)
            {
                xmlText.Append(' ');
            }
        }
    }
}

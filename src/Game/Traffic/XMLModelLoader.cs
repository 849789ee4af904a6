/*
 * Reads a traffic model from XML, either from a file path or from an XML string, and turns it into
 * a Model made of a road graph, triggers, lights controllers and mission points. Both public entry
 * points load an XmlDocument and hand it to ParseModel, which calls one Parse method per section;
 * each of those walks child elements and builds objects through smaller Parse helpers. Edges are
 * read in two passes: the edges are built first, and their higher-priority edge lists are resolved
 * only once every edge exists. Traffic-light references are matched against TrafficLights
 * components found in the running scene. Any exception anywhere in parsing is caught at the entry
 * point, logged, and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game.Traffic
{
    public class XMLModelLoader : IModelLoader
    {
        /// <summary>
        /// Holds the message of the most recent load failure; it is overwritten on each failure and
        /// left unchanged on success.
        /// </summary>
        string errorMessage;


        public XMLModelLoader()
        {
        }

        /// <summary>
        /// Loads the file at filepath and returns the parsed model, or null if reading or parsing
        /// throws for any reason, including a missing element, a malformed number or an unknown
        /// node id.
        /// </summary>
        public Model LoadModel(string filepath)
        {
            Model model = null;

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, the document does not fetch external resources such as DTDs or
                // external entities while it loads.
                xmlDocument.XmlResolver = null;
				xmlDocument.Load(filepath);

                model = ParseModel(xmlDocument);
            }
            catch (Exception e)
            {
                // set error state
                errorMessage = e.Message;
                Debug.LogError(errorMessage);

                // Returning here means a partly built model is never handed out; callers see
                // either a complete Model or null.
                return null;
            }

            return model;
        }

        /// <summary>
        /// Same as LoadModel but parses XML already held in memory, so a caller that has the text
        /// from another source can skip the file system.
        /// </summary>
        public Model LoadModelXml(string xmlText)
        {
            Model model = null;

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlText);

                model = ParseModel(xmlDocument);
            }
            catch (Exception e)
            {
                // set error state
                errorMessage = e.Message;
                Debug.LogError(errorMessage);

                return null;
            }

            return model;
        }

        private Model ParseModel(XmlDocument xmlDocument)
        {
            Model model = new Model();
            // The root element must be named Model; if it is not, modelNode is null and the first
            // section lookup throws, which the caller turns into a null result.
            XmlNode modelNode = xmlDocument.SelectSingleNode("./Model");

			// graph
			model.Graph = ParseGraph(modelNode.SelectSingleNode("./Graph"));

            // triggers
            model.Triggers = ParseTriggers(modelNode.SelectSingleNode("./Triggers"));

			// lights controllers
			model.LightsControllers = ParseLightsControllers(modelNode.SelectSingleNode("./LightsControllers"));
            
            // mission points
            model.MissionPoints = ParseMissionPoints(modelNode.SelectSingleNode("./MissionPoints"));

			return model;
		}

        /// <summary>
        /// Every section parser follows this pattern: select the child elements by name, parse each
        /// in document order, and return them as a list. A missing section element makes
        /// SelectNodes run on null and throw, while a present but empty section gives an empty
        /// list.
        /// </summary>
        private List<MissionPoint> ParseMissionPoints(XmlNode missionPointsNode)
        {
            List<MissionPoint> missionPoints = new List<MissionPoint>();

            XmlNodeList missionPointNodes = missionPointsNode.SelectNodes("./MissionPoint");
            for(int i = 0; i < missionPointNodes.Count; ++i)
            {
                missionPoints.Add(ParseMissionPoint(missionPointNodes[i]));
            }

            return missionPoints;
        }

        /// <summary>
        /// Each of Id, Position, Layer and Description must be present; SelectSingleNode returns
        /// null for a missing child, and reading InnerText from it throws.
        /// </summary>
        private MissionPoint ParseMissionPoint(XmlNode missionPointNode)
        {
            return new MissionPoint()
            {
                Id = int.Parse(missionPointNode.SelectSingleNode("./Id").InnerText),
                Position = ParsePosition(missionPointNode.SelectSingleNode("./Position")),
                Layer = int.Parse(missionPointNode.SelectSingleNode("./Layer").InnerText),
                Description = missionPointNode.SelectSingleNode("./Description").InnerText
            };
        }

        /// <summary>
        /// Nodes must be parsed before edges, because each edge looks up its start and end nodes by
        /// id in the finished node list.
        /// </summary>
        private Graph ParseGraph(XmlNode graphNode)
        {
            Graph graph = new Graph();

            graph.Nodes = ParseNodes(graphNode.SelectSingleNode("./Nodes"));
            graph.Edges = ParseEdges(graphNode.SelectSingleNode("./Edges"), graph.Nodes);

            // Called only after the edge list is attached to the graph, so it works on the
            // complete graph.
            graph.UpdateSpeedLimits();

            return graph;
        }

        private List<Node> ParseNodes(XmlNode nodesNode)
        {
            List<Node> nodes = new List<Node>();

            XmlNodeList lineEdgeNodes = nodesNode.SelectNodes("./Node");
            for (int i = 0; i < lineEdgeNodes.Count; ++i)
            {
                nodes.Add(ParseNode(lineEdgeNodes[i]));
            }

            return nodes;
        }

        /// <summary>
        /// A node is just an id and a position; duplicate ids are not rejected here, and a later
        /// lookup by id returns the first one in the list.
        /// </summary>
        private Node ParseNode(XmlNode nodeNode)
        {
            return new Node()
            {
                Id = int.Parse(nodeNode.SelectSingleNode("./Id").InnerText),
                Position = ParsePosition(nodeNode.SelectSingleNode("./Position"))
            };
        }

        /// <summary>
        /// Builds every edge in two passes. The first pass creates line edges and then bezier
        /// edges, keeping each edge's raw higher-priority id string in a dictionary. The second
        /// pass resolves those strings against the full list, so an edge can refer to an edge that
        /// appears later in the file or is of the other kind. For example, a line edge whose string
        /// is "7" can point at bezier edge 7, which does not exist yet when the line edge is
        /// created.
        /// </summary>
        List<Edge> ParseEdges(XmlNode edgesNode, List<Node> nodes)
        {
            List<Edge> edges = new List<Edge>();

            // The scene is searched once here and the same array is shared by every edge, so
            // traffic-light ids in the XML can only bind to TrafficLights objects the scene
            // already contains.
            TrafficSimulator.TrafficLights[] trafficLights = MonoBehaviour.FindObjectsOfType<TrafficSimulator.TrafficLights>();
            XmlNodeList lineEdgeNodes = edgesNode.SelectNodes("./LineEdge");
            XmlNodeList bezierEdgeNodes = edgesNode.SelectNodes("./BezierEdge");

            // Remember which priority edges are associated with the parsed edges.
            // This is neccessary because we add all the edges to the 'edges' list,
            // which is needed when 'GetHigherPriorityEdges' is called.
            Dictionary<Edge, string> higherPriorityEdgesPerEdges = new Dictionary<Edge, string>();

            // line edges
            for(int i = 0; i < lineEdgeNodes.Count; ++i)
            {
                string higherEdgesString;
                Edge lineEdge = ParseLineEdge(lineEdgeNodes[i], nodes, trafficLights, out higherEdgesString);

                higherPriorityEdgesPerEdges.Add(lineEdge, higherEdgesString);
                // The returned list holds all line edges before all bezier edges, whatever order
                // they had in the XML.
                edges.Add(lineEdge);
            }

            // beziers
            for (int i = 0; i < bezierEdgeNodes.Count; ++i)
            {
                string higherEdgesString;
                Edge bezierEdge = ParseBezierEdge(bezierEdgeNodes[i], nodes, trafficLights, out higherEdgesString);

                higherPriorityEdgesPerEdges.Add(bezierEdge, higherEdgesString);
                edges.Add(bezierEdge);
            }

            // set higher priority edges
            foreach(KeyValuePair<Edge, string> keyValuePair in higherPriorityEdgesPerEdges)
            {
                Edge edge = keyValuePair.Key;
                string higherEdgesString = keyValuePair.Value;

                // Each edge's list is replaced with the resolved edges; ids that match no edge are
                // dropped.
                edge.HigherPriorityEdges = GetHigherPriorityEdges(edges, higherEdgesString);
            }


            return edges;
        }

        /// <summary>
        /// Builds a LineEdge and passes its unresolved higher-priority id string back through the
        /// out parameter, since the referenced edges may not exist yet. Enum fields must hold an
        /// exact member name (case-sensitive), and IsStop must read true or false in any letter
        /// case.
        /// </summary>
        private Edge ParseLineEdge(XmlNode lineEdgeNode, List<Node> nodes, TrafficSimulator.TrafficLights[] trafficLights, out string higherPriorityEdges)
        {
            int startNodeId = int.Parse(lineEdgeNode.SelectSingleNode("./StartNodeId").InnerText);
            int endNodeId = int.Parse(lineEdgeNode.SelectSingleNode("./EndNodeId").InnerText);

            // Kept as raw text on purpose; ParseEdges resolves it after all edges are built.
            higherPriorityEdges = lineEdgeNode.SelectSingleNode("./HigherPriorityEdges").InnerText;

            // Throws if either id is unknown, which aborts the whole load.
            Node startNode = FindNodeById(startNodeId, nodes);
            Node endNode = FindNodeById(endNodeId, nodes);

            return new LineEdge(startNode, endNode)
            {
                Id = int.Parse(lineEdgeNode.SelectSingleNode("./Id").InnerText),
                Indicator = (Edge.IndicatorType)System.Enum.Parse(typeof(Edge.IndicatorType), lineEdgeNode.SelectSingleNode("./Indicator").InnerText),
                LeftSide = (Edge.EdgeSideType)System.Enum.Parse(typeof(Edge.EdgeSideType), lineEdgeNode.SelectSingleNode("./LeftSide").InnerText),
                RightSide = (Edge.EdgeSideType)System.Enum.Parse(typeof(Edge.EdgeSideType), lineEdgeNode.SelectSingleNode("./RightSide").InnerText),
                SpeedLimit = float.Parse(lineEdgeNode.SelectSingleNode("./SpeedLimit").InnerText),
                LockTolerance = float.Parse(lineEdgeNode.SelectSingleNode("./LockTolerance").InnerText),
                ApproachSpeed = float.Parse(lineEdgeNode.SelectSingleNode("./ApproachSpeed").InnerText),
                IsStop = bool.Parse(lineEdgeNode.SelectSingleNode("./IsStop").InnerText),
                ApproachSpeedResetTime = float.Parse(lineEdgeNode.SelectSingleNode("./ApproachSpeedResetTime").InnerText),
                TrafficLights = ParseTrafficLights(lineEdgeNode.SelectSingleNode("./TrafficLights"), trafficLights),
                Layer = int.Parse(lineEdgeNode.SelectSingleNode("./Layer").InnerText)
            };
        }

        /// <summary>
        /// Same fields and rules as ParseLineEdge, plus two tangent vectors that BezierEdge
        /// receives through its constructor.
        /// </summary>
        private Edge ParseBezierEdge(XmlNode bezierEdgeNode, List<Node> nodes, TrafficSimulator.TrafficLights[] trafficLights, out string higherPriorityEdges)
        {
            int startNodeId = int.Parse(bezierEdgeNode.SelectSingleNode("./StartNodeId").InnerText);
            int endNodeId = int.Parse(bezierEdgeNode.SelectSingleNode("./EndNodeId").InnerText);

            higherPriorityEdges = bezierEdgeNode.SelectSingleNode("./HigherPriorityEdges").InnerText;

            Node startNode = FindNodeById(startNodeId, nodes);
            Node endNode = FindNodeById(endNodeId, nodes);

            // Each tangent is stored as a Position element nested inside its own wrapper, so the
            // path goes two levels deep.
            Vector3 startNodeTangent = ParsePosition(bezierEdgeNode.SelectSingleNode("./StartTangent/Position"));
            Vector3 endNodeTangent = ParsePosition(bezierEdgeNode.SelectSingleNode("./EndTangent/Position"));

            return new BezierEdge(startNode, endNode, startNodeTangent, endNodeTangent)
            {
                Id = int.Parse(bezierEdgeNode.SelectSingleNode("./Id").InnerText),
                Indicator = (Edge.IndicatorType)System.Enum.Parse(typeof(Edge.IndicatorType), bezierEdgeNode.SelectSingleNode("./Indicator").InnerText),
                LeftSide = (Edge.EdgeSideType)System.Enum.Parse(typeof(Edge.EdgeSideType), bezierEdgeNode.SelectSingleNode("./LeftSide").InnerText),
                RightSide = (Edge.EdgeSideType)System.Enum.Parse(typeof(Edge.EdgeSideType), bezierEdgeNode.SelectSingleNode("./RightSide").InnerText),
                SpeedLimit = float.Parse(bezierEdgeNode.SelectSingleNode("./SpeedLimit").InnerText),
                LockTolerance = float.Parse(bezierEdgeNode.SelectSingleNode("./LockTolerance").InnerText),
                ApproachSpeed = float.Parse(bezierEdgeNode.SelectSingleNode("./ApproachSpeed").InnerText),
                IsStop = bool.Parse(bezierEdgeNode.SelectSingleNode("./IsStop").InnerText),
                ApproachSpeedResetTime = float.Parse(bezierEdgeNode.SelectSingleNode("./ApproachSpeedResetTime").InnerText),
                TrafficLights = ParseTrafficLights(bezierEdgeNode.SelectSingleNode("./TrafficLights"), trafficLights),
                Layer = int.Parse(bezierEdgeNode.SelectSingleNode("./Layer").InnerText)
            };
        }

        /// <summary>
        /// Turns a comma-separated id list such as "3,5" into the scene TrafficLights objects with
        /// those ids. Empty entries are skipped, so an empty element gives an empty list and "3,,5"
        /// gives two ids; a non-numeric entry throws.
        /// </summary>
        private List<TrafficSimulator.TrafficLights> ParseTrafficLights(XmlNode trafficLightsNode, TrafficSimulator.TrafficLights[] trafficLights)
        {
            string[] trafficLightsIds = trafficLightsNode.InnerText.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            List<TrafficSimulator.TrafficLights> trafficLightsList = new List<TrafficSimulator.TrafficLights>();

            for (int i = 0; i < trafficLightsIds.Length; ++i)
            {
                TrafficSimulator.TrafficLights lights = FindTrifficLightsById(int.Parse(trafficLightsIds[i]), trafficLights);
                
                // Ids with no matching scene object are skipped without error, so the edge keeps
                // only the lights that were found.
                if (lights != null)
                {
                    trafficLightsList.Add(lights);
                }
            }

            return trafficLightsList;
        }

        /// <summary>
        /// Linear search that returns the first TrafficLights whose id matches, or null if none
        /// does or if no array was supplied.
        /// </summary>
        private TrafficSimulator.TrafficLights FindTrifficLightsById(int id, TrafficSimulator.TrafficLights[] trafficLights)
        {
            if (trafficLights == null)
            {
                return null;
            }

            for(int i = 0; i < trafficLights.Length; ++i)
            {
                if (trafficLights[i].id == id)
                {
                    return trafficLights[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves a comma-separated id string against the complete edge list. For "4,12", where
        /// only edge 4 exists, the result holds just edge 4. Order follows the string, and a
        /// repeated id adds the same edge twice.
        /// </summary>
        private List<Edge> GetHigherPriorityEdges(List<Edge> edges, string ids)
        {
            string[] edgesIds = ids.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            List<Edge> higherEdgesList = new List<Edge>();

            for (int i = 0; i < edgesIds.Length; ++i)
            {
                int edgeId = int.Parse(edgesIds[i]);
                Edge edge = null;

                // find edge
                for(int j = 0; j < edges.Count; ++j)
                {
                    if (edges[j].Id == edgeId)
                    {
                        edge = edges[j];
                        // Stops at the first edge with this id, so if ids are duplicated, the
                        // earliest edge in the list wins.
                        break;
                    }
                }

                if (edge != null)
                {
                    higherEdgesList.Add(edge);
                }
            }

            return higherEdgesList;
        }

        /// <summary>
        /// Unlike the traffic-light and edge lookups, a missing node is fatal, because an edge
        /// cannot be built without both endpoints.
        /// </summary>
        private Node FindNodeById(int nodeId, List<Node> nodes)
        {
            for (int i = 0; i < nodes.Count; ++i)
            {
                if (nodes[i].Id == nodeId)
                {
                    return nodes[i];
                }
            }

            throw new Exception("Node Id=" + nodeId + " not found when constructing an edge.");
        }

        private List<LightsController> ParseLightsControllers(XmlNode lightsControllersNode)
        {
            List<LightsController> lightsControllers = new List<LightsController>();

            XmlNodeList lightsControllerNodes = lightsControllersNode.SelectNodes("./LightsController");
            for (int i = 0; i < lightsControllerNodes.Count; ++i)
            {
                lightsControllers.Add(ParseLightsController(lightsControllerNodes[i]));
            }

            return lightsControllers;
        }

        /// <summary>
        /// UserLabel is read as plain InnerText, which also returns text that the saver wrapped in
        /// CDATA sections.
        /// </summary>
        private LightsController ParseLightsController(XmlNode lightsControllerNode)
        {
            return new LightsController()
            {
                Id = int.Parse(lightsControllerNode.SelectSingleNode("./Id").InnerText),
                Position = ParsePosition(lightsControllerNode.SelectSingleNode("./Position")),
                UserLabel = lightsControllerNode.SelectSingleNode("./UserLabel").InnerText,
                Frames = ParseLightsControllerFrames(lightsControllerNode.SelectSingleNode("./Frames"))
            };
        }

        /// <summary>
        /// Frames keep their document order, which is the only order information stored for them.
        /// </summary>
        List<LightsFrame> ParseLightsControllerFrames(XmlNode framesNode)
        {
            List<LightsFrame> frames = new List<LightsFrame>();

            XmlNodeList frameNodes = framesNode.SelectNodes("./Frame");
            for (int i = 0; i < frameNodes.Count; ++i)
            {
                frames.Add(ParseLightsControllerFrame(frameNodes[i]));
            }

            return frames;
        }

        /// <summary>
        /// Delay is parsed as a float, and Code is kept as the element's full inner text.
        /// </summary>
        LightsFrame ParseLightsControllerFrame(XmlNode frameNode)
        {
            return new LightsFrame()
            {
                Delay = float.Parse(frameNode.SelectSingleNode("./Delay").InnerText),
                Code = frameNode.SelectSingleNode("./Code").InnerText
            };
        }

        private List<Trigger> ParseTriggers(XmlNode triggersNode)
        {
            List<Trigger> triggers = new List<Trigger>();

            XmlNodeList triggerNodes = triggersNode.SelectNodes("./Trigger");
            for(int i = 0; i < triggerNodes.Count; ++i)
            {
                triggers.Add(ParseTrigger(triggerNodes[i]));
            }

            return triggers;
        }

        /// <summary>
        /// A trigger needs an Id, a Position and a TriggerEvents element; the events element may be
        /// empty.
        /// </summary>
        private Trigger ParseTrigger(XmlNode triggerNode)
        {
            return new Trigger()
            {
                Id = int.Parse(triggerNode.SelectSingleNode("./Id").InnerText),
                Position = ParsePosition(triggerNode.SelectSingleNode("./Position")),
                Events = ParseTriggerEvents(triggerNode.SelectSingleNode("./TriggerEvents"))
            };
        }

        private List<TriggerEvent> ParseTriggerEvents(XmlNode triggerEventsNode)
        {
            List<TriggerEvent> triggerEvents = new List<TriggerEvent>();

            XmlNodeList triggerEventNodes = triggerEventsNode.SelectNodes("./TriggerEvent");
            for (int i = 0; i < triggerEventNodes.Count; ++i)
            {
                triggerEvents.Add(ParseTriggerEvent(triggerEventNodes[i]));
            }

            return triggerEvents;
        }

        /// <summary>
        /// Type and Code are kept as strings; no validation of their content happens here.
        /// </summary>
        private TriggerEvent ParseTriggerEvent(XmlNode triggerEventNode)
        {
            return new TriggerEvent()
            {
                Type = triggerEventNode.SelectSingleNode("./Type").InnerText,
                Code = triggerEventNode.SelectSingleNode("./Code").InnerText
            };
        }

        /// <summary>
        /// Reads the X, Y and Z child elements into a Vector3; all three must be present and parse
        /// as floats.
        /// </summary>
        private Vector3 ParsePosition(XmlNode positionNode)
        {
            return new Vector3()
            {
                x = float.Parse(positionNode.SelectSingleNode("./X").InnerText),
                y = float.Parse(positionNode.SelectSingleNode("./Y").InnerText),
                z = float.Parse(positionNode.SelectSingleNode("./Z").InnerText)
            };
        }
    }
}

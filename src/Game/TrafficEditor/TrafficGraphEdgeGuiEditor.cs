/*
 * Shows an on-screen window for inspecting and editing one traffic graph edge. SetEdge copies the
 * edge's numeric settings and its priority-edge and traffic-light ids into text buffers, and
 * ResetEdge hides the window again. While an edge is set, OnGUI redraws the window on every GUI
 * pass. Indicator, side markings, stop flag and layer are written to the edge as soon as a toggle
 * changes. The four numeric fields and the two id lists stay as text until Apply parses them,
 * resolving edge ids through the graph reached from the GraphEditor on the same GameObject and
 * light ids by searching the scene.
 */
using Game.Console;
using Game.Traffic;
using Game.TrafficSimulator;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficEditor
{
    /*
     * This component handles GUI editing acces for traffic edges
     */
    public class TrafficGraphEdgeGuiEditor : MonoBehaviour
    {
        /* HANDLING */

        private Edge sourceEdge;
        /// <summary>
        /// Set by SetEdge and cleared by ResetEdge; OnGUI draws the window only while this is true,
        /// so sourceEdge is read only after an edge has been set.
        /// </summary>
        private bool editWindowActive = false;
        /// <summary>
        /// Rebuilt in every OnGUI pass; EditWindowHandler uses its width to size the full-width
        /// fields and to place the Apply button.
        /// </summary>
        private Rect editWindowRect;
        /// <summary>
        /// Taken from the same GameObject in Awake; Apply reaches the traffic model graph through
        /// it, so a GraphEditor must sit beside this component.
        /// </summary>
        private GraphEditor graphEditor;

        /// <summary>
        /// Text buffers bound to the window's text fields; they keep what the user typed between
        /// passes and reach the edge only when Apply parses them.
        /// </summary>
        private String higherPriorityEdges = String.Empty;
        private String trafficLights = String.Empty;
        private String approachSpeed = String.Empty;
        private String speedLimit = String.Empty;
        private String approachSpeedResetTime = String.Empty;
        private String lockTolerance = String.Empty;

        public void SetEdge(Edge sourceEdge)
        {
            // Clears the previous edge's buffers first, so text typed for an earlier edge cannot
            // carry over to the new one.
            ResetEdge();

            this.sourceEdge = sourceEdge;
            editWindowActive = true;

            // Build edit strings
            approachSpeed = sourceEdge.ApproachSpeed.ToString();
            // These values are formatted with the current culture, as the float.TryParse calls in
            // Apply are, so a field left unchanged still parses.
            approachSpeedResetTime = sourceEdge.ApproachSpeedResetTime.ToString();
            speedLimit = sourceEdge.SpeedLimit.ToString();
            lockTolerance = sourceEdge.LockTolerance.ToString();
            // higherPriorityEdges
            higherPriorityEdges = String.Empty;
            // Joins ids with commas, the format ApplyHigherPriorityEdges splits again; edges 3 and
            // 7 give "3,7", and no edges give an empty string.
            for (int i = 0; i < sourceEdge.HigherPriorityEdges.Count; i++) {
                if(higherPriorityEdges != String.Empty)
                    higherPriorityEdges += ",";
                higherPriorityEdges += sourceEdge.HigherPriorityEdges[i].Id;
            }
            // trafficLights
            trafficLights = String.Empty;
            for (int i = 0; i < sourceEdge.TrafficLights.Count; i++) {
                if (trafficLights != String.Empty)
                    trafficLights += ",";
                // Uses the lower-case id field, the same one FindTrifficLightsById matches
                // against.
                trafficLights += sourceEdge.TrafficLights[i].id;
            }
        }

        public void ResetEdge()
        {
            // Hides the window; sourceEdge is kept, but nothing reads it while the window is
            // inactive.
            editWindowActive = false;

            higherPriorityEdges = String.Empty;
            trafficLights = String.Empty;
            approachSpeed = String.Empty;
            speedLimit = String.Empty;
            lockTolerance = String.Empty;
            approachSpeedResetTime = String.Empty;
        }

        private void Awake()
        {
            graphEditor = GetComponent<GraphEditor>();
        }

        /* GUI Editing window */
        private void OnGUI()
        {
            // While the console is open no window is drawn, so its controls neither show nor
            // change the edge.
            if (Game.Console.Console.visible) {
                return;
            }

            // Edit Edge block
            if (editWindowActive) {
                // Sits 10 pixels from the top and right screen borders and is recomputed each
                // pass, so it follows the screen width; on a 1920-wide screen x is 1310.
                editWindowRect = new Rect(Screen.width - 610, 10, 600, 550);
                GUI.Window(200, editWindowRect, EditWindowHandler, "Edge (" + sourceEdge.Id + ")");
            }
        }

        private void EditWindowHandler(int windowId)
        {
            // GetStyle hands back the skin's own style object, so the alignment and colour set
            // here stay on the skin's Label and Toggle styles. Because one style is shared across
            // all blocks, each block below sets its own alignment before drawing.
            GUIStyle smallLabelStyle = GUI.skin.GetStyle("Label");
            smallLabelStyle.alignment = TextAnchor.UpperLeft;
            smallLabelStyle.normal.textColor = Color.white;

            GUIStyle toggleStyle = GUI.skin.GetStyle("Toggle");
            toggleStyle.normal.textColor = new Color(0.6f, 0.6f, 0.6f);
            toggleStyle.hover.textColor = Color.white;
            toggleStyle.active.textColor = Color.white;

            // Left column
            smallLabelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(20, 35, 200, 120), "Locked:\nArriving Cars:\nEdge Cars:\nBlockers:\nHigher Priority Egdes:\nTraffic Lights:", smallLabelStyle);
            // Live counts read from the edge on every pass, so they follow the simulation while
            // the window stays open.
            String infoString = sourceEdge.Locked + "\n"
                                + sourceEdge.ArrivingCars.Count + "\n"
                                + sourceEdge.EdgeCars.Count + "\n"
                                + sourceEdge.Blockers.Count + "\n"
                                + sourceEdge.HigherPriorityEdges.Count + "\n"
                                + sourceEdge.TrafficLights.Count;
            smallLabelStyle.alignment = TextAnchor.UpperRight;
            GUI.Label(new Rect(220, 35, 50, 120), infoString, smallLabelStyle);

            // boolean start
            smallLabelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(20, 165, 250, 30), "Indicator Type:", smallLabelStyle);
            // These three toggles act as a radio group in which only a toggle going from off to on
            // changes the edge. Clicking the lit toggle returns false, which is ignored, so it is
            // drawn lit again next pass. With Left set, clicking None gives indNoneResp true and
            // indNone false, so Indicator becomes None and Left is drawn off next pass.
            bool indNone = sourceEdge.Indicator == Edge.IndicatorType.None;
            bool indLeft = sourceEdge.Indicator == Edge.IndicatorType.Left;
            bool indRight = sourceEdge.Indicator == Edge.IndicatorType.Right;
            bool indNoneResp = GUI.Toggle(new Rect(20, 190, 60, 30), indNone, " None");
            bool indLeftResp = GUI.Toggle(new Rect(90, 190, 60, 30), indLeft, " Left");
            bool indRightResp = GUI.Toggle(new Rect(150, 190, 60, 30), indRight, " Right");
            if (indNoneResp && indNoneResp != indNone) {
                sourceEdge.Indicator = Edge.IndicatorType.None;
            }
            if (indLeftResp && indLeftResp != indLeft) {
                sourceEdge.Indicator = Edge.IndicatorType.Left;
            }
            if (indRightResp && indRightResp != indRight) {
                sourceEdge.Indicator = Edge.IndicatorType.Right;
            }

            smallLabelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(320, 35, 200, 30), "Left Side", smallLabelStyle);
            // Same off-to-on radio rule as the indicator, over the five left side marking types.
            bool sLSNone = sourceEdge.LeftSide == Edge.EdgeSideType.None;
            bool sLSRoad = sourceEdge.LeftSide == Edge.EdgeSideType.RoadEdge;
            bool sLSDash = sourceEdge.LeftSide == Edge.EdgeSideType.DashedLine;
            bool sLSSolid = sourceEdge.LeftSide == Edge.EdgeSideType.SolidLine;
            bool sLSDouble = sourceEdge.LeftSide == Edge.EdgeSideType.DoubleSolidLine;
            bool sLSNoneResp = GUI.Toggle(new Rect(320, 65, 125, 30), sLSNone, " None");
            bool sLSRoadResp = GUI.Toggle(new Rect(320, 90, 125, 30), sLSRoad, " Road Edge");
            bool sLSDashResp = GUI.Toggle(new Rect(320, 115, 125, 30), sLSDash, " Dashed");
            bool sLSSolidResp = GUI.Toggle(new Rect(320, 140, 125, 30), sLSSolid, " Solid");
            bool sLSDoubleResp = GUI.Toggle(new Rect(320, 165, 125, 30), sLSDouble, " Double Solid");
            if (sLSNoneResp && sLSNoneResp != sLSNone) {
                sourceEdge.LeftSide = Edge.EdgeSideType.None;
            }
            if (sLSRoadResp && sLSRoadResp != sLSRoad) {
                sourceEdge.LeftSide = Edge.EdgeSideType.RoadEdge;
            }
            if (sLSDashResp && sLSDashResp != sLSDash) {
                sourceEdge.LeftSide = Edge.EdgeSideType.DashedLine;
            }
            if (sLSSolidResp && sLSSolidResp != sLSSolid) {
                sourceEdge.LeftSide = Edge.EdgeSideType.SolidLine;
            }
            if (sLSDoubleResp && sLSDoubleResp != sLSDouble) {
                sourceEdge.LeftSide = Edge.EdgeSideType.DoubleSolidLine;
            }

            smallLabelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(450, 35, 200, 30), "Right Side", smallLabelStyle);
            // Same off-to-on radio rule for the right side markings.
            bool sRSNone = sourceEdge.RightSide == Edge.EdgeSideType.None;
            bool sRSRoad = sourceEdge.RightSide == Edge.EdgeSideType.RoadEdge;
            bool sRSDash = sourceEdge.RightSide == Edge.EdgeSideType.DashedLine;
            bool sRSSolid = sourceEdge.RightSide == Edge.EdgeSideType.SolidLine;
            bool sRSDouble = sourceEdge.RightSide == Edge.EdgeSideType.DoubleSolidLine;
            bool sRSNoneResp = GUI.Toggle(new Rect(450, 65, 125, 30), sRSNone, " None");
            bool sRSRoadResp = GUI.Toggle(new Rect(450, 90, 125, 30), sRSRoad, " Road Edge");
            bool sRSDashResp = GUI.Toggle(new Rect(450, 115, 125, 30), sRSDash, " Dashed");
            bool sRSSolidResp = GUI.Toggle(new Rect(450, 140, 125, 30), sRSSolid, " Solid");
            bool sRSDoubleResp = GUI.Toggle(new Rect(450, 165, 125, 30), sRSDouble, " Double Solid");
            if (sRSNoneResp && sRSNoneResp != sRSNone) {
                sourceEdge.RightSide = Edge.EdgeSideType.None;
            }
            if (sRSRoadResp && sRSRoadResp != sRSRoad) {
                sourceEdge.RightSide = Edge.EdgeSideType.RoadEdge;
            }
            if (sRSDashResp && sRSDashResp != sRSDash) {
                sourceEdge.RightSide = Edge.EdgeSideType.DashedLine;
            }
            if (sRSSolidResp && sRSSolidResp != sRSSolid) {
                sourceEdge.RightSide = Edge.EdgeSideType.SolidLine;
            }
            if (sRSDoubleResp && sRSDoubleResp != sRSDouble) {
                sourceEdge.RightSide = Edge.EdgeSideType.DoubleSolidLine;
            }

            smallLabelStyle.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(20, 255, 180, 30), "Approach Speed:", smallLabelStyle);
            GUI.Label(new Rect(20, 290, 180, 30), "Approach Speed Reset Time:", smallLabelStyle);
            // This text stays unparsed until Apply, so typing here does not change the edge yet.
            approachSpeed = GUI.TextField(new Rect(210, 255, 70, 30), approachSpeed);
            approachSpeedResetTime = GUI.TextField(new Rect(210, 290, 70, 30), approachSpeedResetTime);

            // Right column
            smallLabelStyle.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(320, 220, 180, 30), "Lock Tolerance:", smallLabelStyle);
            lockTolerance = GUI.TextField(new Rect(510, 220, 70, 30), lockTolerance);
            smallLabelStyle.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(320, 255, 180, 30), "Speed Limit:", smallLabelStyle);
            speedLimit = GUI.TextField(new Rect(510, 255, 70, 30), speedLimit);
            GUI.Label(new Rect(320, 290, 180, 30), "Inherited Speed Limit:", smallLabelStyle);
            // Read-only values; Apply calls the graph's UpdateSpeedLimits after writing a new
            // SpeedLimit.
            GUI.Label(new Rect(510, 290, 180, 30), sourceEdge.InheritedSpeedLimit.ToString(), smallLabelStyle);
            GUI.Label(new Rect(320, 310, 180, 30), "Computed Speed Limit:", smallLabelStyle);
            GUI.Label(new Rect(510, 310, 180, 30), sourceEdge.ComputedSpeedLimit.ToString(), smallLabelStyle);

            smallLabelStyle.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(320, 330, 180, 30), "Is Stop Edge:", smallLabelStyle);
            // Written straight to the edge on every pass, unlike the numeric fields, which wait
            // for Apply.
            sourceEdge.IsStop = GUI.Toggle(new Rect(510, 337, 30, 30), sourceEdge.IsStop, string.Empty);

            // higherPriorityEdges
            smallLabelStyle.alignment = TextAnchor.LowerLeft;
            GUI.Label(new Rect(20, 350, editWindowRect.width - 40, 30), "Higher Priority Edges:", smallLabelStyle);
            // Comma-separated ids edited as free text; blanks and unknown ids are discarded only
            // when Apply runs.
            higherPriorityEdges = GUI.TextField(new Rect(20, 385, editWindowRect.width - 40, 30), higherPriorityEdges);
            smallLabelStyle.alignment = TextAnchor.LowerLeft;
            GUI.Label(new Rect(20, 415, editWindowRect.width - 40, 30), "Traffic Lights:", smallLabelStyle);
            trafficLights = GUI.TextField(new Rect(20, 450, editWindowRect.width - 40, 30), trafficLights);

            // Layer
            smallLabelStyle.alignment = TextAnchor.UpperLeft;
            // Read once before the toggles, so every check compares against the layer at the start
            // of the pass. Only layers 0 to 4 are offered, and a layer outside that range lights
            // no toggle until one is clicked.
            int layer = sourceEdge.Layer;
            bool la0 = GUI.Toggle(new Rect(20, 500, 65, 30), layer == 0, " Layer 0");
            bool la1 = GUI.Toggle(new Rect(100, 500, 65, 30), layer == 1, " Layer 1");
            bool la2 = GUI.Toggle(new Rect(180, 500, 65, 30), layer == 2, " Layer 2");
            bool la3 = GUI.Toggle(new Rect(260, 500, 65, 30), layer == 3, " Layer 3");
            bool la4 = GUI.Toggle(new Rect(340, 500, 65, 30), layer == 4, " Layer 4");
            // Same off-to-on rule as the other groups: clicking the lit layer does nothing.
            if (la0 && layer != 0) {
                sourceEdge.Layer = 0;
            }
            if (la1 && layer != 1) {
                sourceEdge.Layer = 1;
            }
            if (la2 && layer != 2) {
                sourceEdge.Layer = 2;
            }
            if (la3 && layer != 3) {
                sourceEdge.Layer = 3;
            }
            if (la4 && layer != 4) {
                sourceEdge.Layer = 4;
            }

            // Only this button commits the text buffers; a later SetEdge or ResetEdge discards any
            // text that was not applied.
            if (GUI.Button(new Rect(editWindowRect.width - 90, 500, 70, 30), "Apply")) {
                Apply();
            }
        }

        /// <summary>
        /// An empty or non-numeric field stops Apply before anything is written.
        /// </summary>
        private void Apply() {
            float newApproachSpeed, newApproachSpeedResetTime, newSpeedLimit, newLockTolerance;
            // All four numbers must parse before any of them is written, with the decimal
            // separator taken from the current culture, matching what SetEdge wrote.
            if (!float.TryParse(approachSpeed, out newApproachSpeed) || !float.TryParse(approachSpeedResetTime, out newApproachSpeedResetTime)
                || !float.TryParse(speedLimit, out newSpeedLimit) || !float.TryParse(lockTolerance, out newLockTolerance)) {
                return;
            }
            sourceEdge.ApproachSpeed = newApproachSpeed;
            sourceEdge.ApproachSpeedResetTime = newApproachSpeedResetTime;
            sourceEdge.SpeedLimit = newSpeedLimit;
            sourceEdge.LockTolerance = newLockTolerance;
            // Runs after SpeedLimit is set, so the graph's speed limits are recomputed from the
            // new value before the id lists are replaced.
            graphEditor.trafficEditor.trafficModel.Graph.UpdateSpeedLimits();

            ApplyHigherPriorityEdges();
            ApplyTrafficLights();
        }

        private void ApplyHigherPriorityEdges() {
            // RemoveEmptyEntries skips blanks between commas, so "3,,7" yields two ids and an
            // empty field yields an empty list. Non-numeric text is dropped like an id with no
            // matching edge.
            String[] splitPriorityEdges = higherPriorityEdges.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // A fresh list replaces the old one, so ids removed from the text drop out. A repeated
            // id such as "3,3" adds the same edge twice. int.TryParse accepts surrounding spaces,
            // so "3, 7" also works.
            List<Edge> newHigherPriorityEdges = new List<Edge>();
            for (int i = 0; i < splitPriorityEdges.Length; i++) {
                int id;
                Edge edge = int.TryParse(splitPriorityEdges[i], out id) ? graphEditor.trafficEditor.trafficModel.Graph.GetEdgeById(id) : null;
                if (edge != null) {
                    newHigherPriorityEdges.Add(edge);
                }
            }
            // The text field keeps any ids that were dropped, so it can differ from the edge until
            // SetEdge rebuilds it.
            sourceEdge.HigherPriorityEdges = newHigherPriorityEdges;
        }

        private void ApplyTrafficLights() {
            // Parsed the same way as the priority edges, but each numeric id costs one scene
            // search in FindTrifficLightsById.
            String[] splitTrafficLights = trafficLights.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<TrafficLights> newTrafficLights = new List<TrafficLights>();
            for (int i = 0; i < splitTrafficLights.Length; i++) {
                int id;
                TrafficLights trafficLight = int.TryParse(splitTrafficLights[i], out id) ? FindTrifficLightsById(id) : null;
                if (trafficLight != null) {
                    newTrafficLights.Add(trafficLight);
                }
            }
            sourceEdge.TrafficLights = newTrafficLights;
        }

        private TrafficLights FindTrifficLightsById(int id) {
            // Searches the scene's active TrafficLights objects on every call. With duplicate ids,
            // the first match in the returned array wins; with no match it returns null and the
            // caller skips that id.
            TrafficLights[] allTrafficLights = FindObjectsOfType<TrafficLights>();
            if (allTrafficLights == null)
                return null;
            for (int i = 0; i < allTrafficLights.Length; i++) {
                if (allTrafficLights[i].id == id)
                    return allTrafficLights[i];
            }
            return null;
        }
    }
}

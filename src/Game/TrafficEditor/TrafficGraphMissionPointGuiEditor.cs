/*
 * Two Unity immediate-mode editor panels: one edits a mission point's description and layer, and
 * the other edits the ordered event list of a trigger. Each panel is opened by a Set call, which
 * clears the old state, stores the object and raises an active flag. While the flag is set, OnGUI
 * draws a window pinned to the right edge of the screen every frame. The window callbacks read and
 * write the object's fields directly, so each edit takes effect at once with no apply step. The
 * mission point panel builds static layer lookups from AutoMissions.MissionLocations on its first
 * draw, and both panels draw nothing while Console.Console.visible is true.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Game.Core;
using Game.Traffic;
using Object = UnityEngine.Object;
using MissionPoint = Game.Traffic.MissionPoint;

namespace Game.TrafficEditor
{
    // The GUI that is responsible for editing mission points
    public class TrafficGraphMissionPointGuiEditor : MonoBehaviour
    {
        /// <summary>
        /// Location name per layer id, keyed by AutoMissionLocation.Id. Because the field is
        /// static, every instance of this panel shares it. It stays null until the first window
        /// draw calls InitLayerNames, and it is then never rebuilt.
        /// </summary>
        private static Dictionary<int, string> LayerNames;
        /// <summary>
        /// From-text per layer id. It is filled in the same loop as LayerNames, so it has the same
        /// keys.
        /// </summary>
        private static Dictionary<int, string> LayerFrom;
        /// <summary>
        /// To-text per layer id. It is filled in the same loop as LayerNames and LayerFrom.
        /// </summary>
        private static Dictionary<int, string> LayerTo;

        /// <summary>
        /// The point being edited, or null when the panel is closed. OnGUI only dereferences it
        /// while editWindowActive is set, and SetMissionPoint and ResetMissionPoint always change
        /// the two together.
        /// </summary>
        private MissionPoint sourceMissionPoint;

        private bool editWindowActive = false;
        /// <summary>
        /// Rebuilt every frame in OnGUI before the window is drawn. EditWindowHandler lays out its
        /// controls from its width.
        /// </summary>
        private Rect editWindowRect;

        public void SetMissionPoint(MissionPoint sourceMissionPoint)
        {
            ResetMissionPoint();

            this.sourceMissionPoint = sourceMissionPoint;
            editWindowActive = true;
        }

        public void ResetMissionPoint()
        {
            editWindowActive = false;
            sourceMissionPoint = null;
        }

        void OnGUI()
        {
            // While the console is open the window is not drawn, so its controls cannot change the
            // point.
            if (Console.Console.visible) return;

            if (editWindowActive)
            {
                // Recomputed from the current Screen.width so the window stays 10 px from the
                // right edge after a resize. For example, a width of 1920 puts the window at x =
                // 1610. The return value of GUI.Window is discarded, so a dragged window snaps
                // back on the next frame.
                editWindowRect = new Rect(Screen.width - 310, 10f, 300f, 670f);
                // Window id 400 keeps this window apart from the trigger panel's ids 100 and 101.
                GUI.Window(400, editWindowRect, EditWindowHandler, "Mission Point (" + sourceMissionPoint.Id + ")");
            }
        }

        void EditWindowHandler(int windowId)
        {
            // setup styles for labels and toggles
            var labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.alignment = TextAnchor.LowerLeft;
            labelStyle.normal.textColor = Color.white;

            // setup styles for labels and toggles
            var toggleStyle = GUI.skin.GetStyle("Toggle");
            toggleStyle.normal.textColor = new Color(0.6f, 0.6f, 0.6f);
            toggleStyle.hover.textColor = Color.white;
            toggleStyle.active.textColor = Color.white;

            // display the position of the mission point
            var infoLabelRect = new Rect(20, 35f, editWindowRect.width - 40f, 30);
            // Shows the coordinates rounded to two decimals. Rounding goes through the same Round
            // used by COPY, so the shown text and the copied text agree.
            GUI.Label(infoLabelRect, "Position: " + PositionAsString(), labelStyle);

            var btnRect = new Rect(editWindowRect.width - 70f, 35, 50, 30);
            // COPY writes the rounded coordinates as three lines of X, Y and Z elements. For
            // example, (12.3456, 0, -3.1) gives <X>12.35</X>, <Y>0</Y> and <Z>-3.1</Z>. The floats
            // are concatenated with the current culture's formatting, so the decimal separator
            // follows the system locale.
            if (GUI.Button(btnRect, "COPY"))
            {
                float x = Round(sourceMissionPoint.Position.x);
                float y = Round(sourceMissionPoint.Position.y);
                float z = Round(sourceMissionPoint.Position.z);

                string clip = string.Empty;
                clip += "<X>" + x + "</X>\n";
                clip += "<Y>" + y + "</Y>\n";
                clip += "<Z>" + z + "</Z>";

                ClipboardHelper.Clipboard = clip;
            }

            // The tables are built on the first draw rather than at startup. If MissionLocations
            // is still null at that moment, the dictionaries are created empty and never filled
            // later. In that case every toggle falls back to "Layer n" and the from/to lines stay
            // blank.
            if (LayerNames == null)
            {
                InitLayerNames();
            }

            var layerRect1 = new Rect(20, 55, editWindowRect.width - 20f, 30);
            // These two lines show the from and to text of the selected layer. They are empty when
            // no location has that layer id.
            GUI.Label(layerRect1, GetLayerFrom(sourceMissionPoint.Layer), labelStyle);

            var layerRect2 = new Rect(20, 70, editWindowRect.width - 20f, 30);
            GUI.Label(layerRect2, GetLayerTo(sourceMissionPoint.Layer), labelStyle);

            // display the editable description of the mission point
            var descriptionRect = new Rect(20, 100, editWindowRect.width - 40f, 30);
            // TextField returns the possibly edited text every frame, and assigning it writes
            // straight into the mission point.
            sourceMissionPoint.Description = GUI.TextField(descriptionRect, sourceMissionPoint.Description);

            // create toggle buttons for mission layers
            int previousLayer = sourceMissionPoint.Layer;

            // Each toggle starts checked only when its index equals previousLayer, captured before
            // any toggle is drawn, so the 50 toggles act as a radio group. Clicking an unchecked
            // toggle makes it return true, while the old one still returns true as well. The
            // assignments below keep only the one that differs from previousLayer. Clicking the
            // already checked toggle returns false for it and changes nothing, so a layer cannot
            // be cleared.
            var layer0rect = new Rect(20, 140, 130f, 20);
            bool layer0 = GUI.Toggle(layer0rect, previousLayer == 0, GetLayerName(0));

            var layer1rect = new Rect(20, 160, 130f, 20);
            bool layer1 = GUI.Toggle(layer1rect, previousLayer == 1, GetLayerName(1));

            var layer2rect = new Rect(20, 180, 130f, 20);
            bool layer2 = GUI.Toggle(layer2rect, previousLayer == 2, GetLayerName(2));

            var layer3rect = new Rect(20, 200, 130f, 20);
            bool layer3 = GUI.Toggle(layer3rect, previousLayer == 3, GetLayerName(3));

            var layer4rect = new Rect(20, 220, 130f, 20);
            bool layer4 = GUI.Toggle(layer4rect, previousLayer == 4, GetLayerName(4));

            var layer5rect = new Rect(20, 240, 130f, 20);
            bool layer5 = GUI.Toggle(layer5rect, previousLayer == 5, GetLayerName(5));

            var layer6rect = new Rect(20, 260, 130f, 20);
            bool layer6 = GUI.Toggle(layer6rect, previousLayer == 6, GetLayerName(6));

            var layer7rect = new Rect(20, 280, 130f, 20);
            bool layer7 = GUI.Toggle(layer7rect, previousLayer == 7, GetLayerName(7));

            var layer8rect = new Rect(20, 300, 130f, 20);
            bool layer8 = GUI.Toggle(layer8rect, previousLayer == 8, GetLayerName(8));

            var layer9rect = new Rect(20, 320, 130f, 20);
            bool layer9 = GUI.Toggle(layer9rect, previousLayer == 9, GetLayerName(9));

            var layer10rect = new Rect(20, 340, 130f, 20);
            bool layer10 = GUI.Toggle(layer10rect, previousLayer == 10, GetLayerName(10));

            var layer11rect = new Rect(20, 360, 130f, 20);
            bool layer11 = GUI.Toggle(layer11rect, previousLayer == 11, GetLayerName(11));

            var layer12rect = new Rect(20, 380, 130f, 20);
            bool layer12 = GUI.Toggle(layer12rect, previousLayer == 12, GetLayerName(12));

            var layer13rect = new Rect(20, 400, 130f, 20);
            bool layer13 = GUI.Toggle(layer13rect, previousLayer == 13, GetLayerName(13));

            var layer14rect = new Rect(20, 420, 130f, 20);
            bool layer14 = GUI.Toggle(layer14rect, previousLayer == 14, GetLayerName(14));

            var layer15rect = new Rect(20, 440, 130f, 20);
            bool layer15 = GUI.Toggle(layer15rect, previousLayer == 15, GetLayerName(15));

            var layer16rect = new Rect(20, 460, 130f, 20);
            bool layer16 = GUI.Toggle(layer16rect, previousLayer == 16, GetLayerName(16));

            var layer17rect = new Rect(20, 480, 130f, 20);
            bool layer17 = GUI.Toggle(layer17rect, previousLayer == 17, GetLayerName(17));

            var layer18rect = new Rect(20, 500, 130f, 20);
            bool layer18 = GUI.Toggle(layer18rect, previousLayer == 18, GetLayerName(18));

            var layer19rect = new Rect(20, 520, 130f, 20);
            bool layer19 = GUI.Toggle(layer19rect, previousLayer == 19, GetLayerName(19));

            var layer20rect = new Rect(20, 540, 130f, 20);
            bool layer20 = GUI.Toggle(layer20rect, previousLayer == 20, GetLayerName(20));

            var layer21rect = new Rect(20, 560, 130f, 20);
            bool layer21 = GUI.Toggle(layer21rect, previousLayer == 21, GetLayerName(21));

            var layer22rect = new Rect(20, 580, 130f, 20);
            bool layer22 = GUI.Toggle(layer22rect, previousLayer == 22, GetLayerName(22));

            var layer23rect = new Rect(20, 600, 130f, 20);
            bool layer23 = GUI.Toggle(layer23rect, previousLayer == 23, GetLayerName(23));

            var layer24rect = new Rect(20, 620, 130f, 20);
            bool layer24 = GUI.Toggle(layer24rect, previousLayer == 24, GetLayerName(24));

            // Layers 25 to 49 form a second column at x = 150. It uses the same 20 px rows from y
            // = 140 as layers 0 to 24.
            var layer25rect = new Rect(150, 140, 130f, 20);
            bool layer25 = GUI.Toggle(layer25rect, previousLayer == 25, GetLayerName(25));

            var layer26rect = new Rect(150, 160, 130f, 20);
            bool layer26 = GUI.Toggle(layer26rect, previousLayer == 26, GetLayerName(26));

            var layer27rect = new Rect(150, 180, 130f, 20);
            bool layer27 = GUI.Toggle(layer27rect, previousLayer == 27, GetLayerName(27));

            var layer28rect = new Rect(150, 200, 130f, 20);
            bool layer28 = GUI.Toggle(layer28rect, previousLayer == 28, GetLayerName(28));

            var layer29rect = new Rect(150, 220, 130f, 20);
            bool layer29 = GUI.Toggle(layer29rect, previousLayer == 29, GetLayerName(29));

            var layer30rect = new Rect(150, 240, 130f, 20);
            bool layer30 = GUI.Toggle(layer30rect, previousLayer == 30, GetLayerName(30));

            var layer31rect = new Rect(150, 260, 130f, 20);
            bool layer31 = GUI.Toggle(layer31rect, previousLayer == 31, GetLayerName(31));

            var layer32rect = new Rect(150, 280, 130f, 20);
            bool layer32 = GUI.Toggle(layer32rect, previousLayer == 32, GetLayerName(32));

            var layer33rect = new Rect(150, 300, 130f, 20);
            bool layer33 = GUI.Toggle(layer33rect, previousLayer == 33, GetLayerName(33));

            var layer34rect = new Rect(150, 320, 130f, 20);
            bool layer34 = GUI.Toggle(layer34rect, previousLayer == 34, GetLayerName(34));

            var layer35rect = new Rect(150, 340, 130f, 20);
            bool layer35 = GUI.Toggle(layer35rect, previousLayer == 35, GetLayerName(35));

            var layer36rect = new Rect(150, 360, 130f, 20);
            bool layer36 = GUI.Toggle(layer36rect, previousLayer == 36, GetLayerName(36));

            var layer37rect = new Rect(150, 380, 130f, 20);
            bool layer37 = GUI.Toggle(layer37rect, previousLayer == 37, GetLayerName(37));

            var layer38rect = new Rect(150, 400, 130f, 20);
            bool layer38 = GUI.Toggle(layer38rect, previousLayer == 38, GetLayerName(38));

            var layer39rect = new Rect(150, 420, 130f, 20);
            bool layer39 = GUI.Toggle(layer39rect, previousLayer == 39, GetLayerName(39));

            var layer40rect = new Rect(150, 440, 130f, 20);
            bool layer40 = GUI.Toggle(layer40rect, previousLayer == 40, GetLayerName(40));

            var layer41rect = new Rect(150, 460, 130f, 20);
            bool layer41 = GUI.Toggle(layer41rect, previousLayer == 41, GetLayerName(41));

            var layer42rect = new Rect(150, 480, 130f, 20);
            bool layer42 = GUI.Toggle(layer42rect, previousLayer == 42, GetLayerName(42));

            var layer43rect = new Rect(150, 500, 130f, 20);
            bool layer43 = GUI.Toggle(layer43rect, previousLayer == 43, GetLayerName(43));

            var layer44rect = new Rect(150, 520, 130f, 20);
            bool layer44 = GUI.Toggle(layer44rect, previousLayer == 44, GetLayerName(44));

            var layer45rect = new Rect(150, 540, 130f, 20);
            bool layer45 = GUI.Toggle(layer45rect, previousLayer == 45, GetLayerName(45));

            var layer46rect = new Rect(150, 560, 130f, 20);
            bool layer46 = GUI.Toggle(layer46rect, previousLayer == 46, GetLayerName(46));

            var layer47rect = new Rect(150, 580, 130f, 20);
            bool layer47 = GUI.Toggle(layer47rect, previousLayer == 47, GetLayerName(47));

            var layer48rect = new Rect(150, 600, 130f, 20);
            bool layer48 = GUI.Toggle(layer48rect, previousLayer == 48, GetLayerName(48));

            var layer49rect = new Rect(150, 620, 130f, 20);
            bool layer49 = GUI.Toggle(layer49rect, previousLayer == 49, GetLayerName(49));

            // Only a toggle that has just turned on passes both tests. For example, with layer 3
            // selected and 7 clicked, layer3 is true but equals previousLayer, and layer7 passes,
            // so Layer becomes 7. A Layer outside 0 to 49 leaves every toggle unchecked until one
            // is clicked.
            if (layer0 && previousLayer != 0) sourceMissionPoint.Layer = 0;
            if (layer1 && previousLayer != 1) sourceMissionPoint.Layer = 1;
            if (layer2 && previousLayer != 2) sourceMissionPoint.Layer = 2;
            if (layer3 && previousLayer != 3) sourceMissionPoint.Layer = 3;
            if (layer4 && previousLayer != 4) sourceMissionPoint.Layer = 4;
            if (layer5 && previousLayer != 5) sourceMissionPoint.Layer = 5;
            if (layer6 && previousLayer != 6) sourceMissionPoint.Layer = 6;
            if (layer7 && previousLayer != 7) sourceMissionPoint.Layer = 7;
            if (layer8 && previousLayer != 8) sourceMissionPoint.Layer = 8;
            if (layer9 && previousLayer != 9) sourceMissionPoint.Layer = 9;
            if (layer10 && previousLayer != 10) sourceMissionPoint.Layer = 10;
            if (layer11 && previousLayer != 11) sourceMissionPoint.Layer = 11;
            if (layer12 && previousLayer != 12) sourceMissionPoint.Layer = 12;
            if (layer13 && previousLayer != 13) sourceMissionPoint.Layer = 13;
            if (layer14 && previousLayer != 14) sourceMissionPoint.Layer = 14;
            if (layer15 && previousLayer != 15) sourceMissionPoint.Layer = 15;
            if (layer16 && previousLayer != 16) sourceMissionPoint.Layer = 16;
            if (layer17 && previousLayer != 17) sourceMissionPoint.Layer = 17;
            if (layer18 && previousLayer != 18) sourceMissionPoint.Layer = 18;
            if (layer19 && previousLayer != 19) sourceMissionPoint.Layer = 19;
            if (layer20 && previousLayer != 20) sourceMissionPoint.Layer = 20;
            if (layer21 && previousLayer != 21) sourceMissionPoint.Layer = 21;
            if (layer22 && previousLayer != 22) sourceMissionPoint.Layer = 22;
            if (layer23 && previousLayer != 23) sourceMissionPoint.Layer = 23;
            if (layer24 && previousLayer != 24) sourceMissionPoint.Layer = 24;
            if (layer25 && previousLayer != 25) sourceMissionPoint.Layer = 25;
            if (layer26 && previousLayer != 26) sourceMissionPoint.Layer = 26;
            if (layer27 && previousLayer != 27) sourceMissionPoint.Layer = 27;
            if (layer28 && previousLayer != 28) sourceMissionPoint.Layer = 28;
            if (layer29 && previousLayer != 29) sourceMissionPoint.Layer = 29;
            if (layer30 && previousLayer != 30) sourceMissionPoint.Layer = 30;
            if (layer31 && previousLayer != 31) sourceMissionPoint.Layer = 31;
            if (layer32 && previousLayer != 32) sourceMissionPoint.Layer = 32;
            if (layer33 && previousLayer != 33) sourceMissionPoint.Layer = 33;
            if (layer34 && previousLayer != 34) sourceMissionPoint.Layer = 34;
            if (layer35 && previousLayer != 35) sourceMissionPoint.Layer = 35;
            if (layer36 && previousLayer != 36) sourceMissionPoint.Layer = 36;
            if (layer37 && previousLayer != 37) sourceMissionPoint.Layer = 37;
            if (layer38 && previousLayer != 38) sourceMissionPoint.Layer = 38;
            if (layer39 && previousLayer != 39) sourceMissionPoint.Layer = 39;
            if (layer40 && previousLayer != 40) sourceMissionPoint.Layer = 40;
            if (layer41 && previousLayer != 41) sourceMissionPoint.Layer = 41;
            if (layer42 && previousLayer != 42) sourceMissionPoint.Layer = 42;
            if (layer43 && previousLayer != 43) sourceMissionPoint.Layer = 43;
            if (layer44 && previousLayer != 44) sourceMissionPoint.Layer = 44;
            if (layer45 && previousLayer != 45) sourceMissionPoint.Layer = 45;
            if (layer46 && previousLayer != 46) sourceMissionPoint.Layer = 46;
            if (layer47 && previousLayer != 47) sourceMissionPoint.Layer = 47;
            if (layer48 && previousLayer != 48) sourceMissionPoint.Layer = 48;
            if (layer49 && previousLayer != 49) sourceMissionPoint.Layer = 49;
        }

        private string PositionAsString()
        {
            // Each component is rounded to two decimals and joined with ", ". For example, (1.234,
            // 2, 3.5) becomes "1.23, 2, 3.5".
            float x = Round(sourceMissionPoint.Position.x);
            float y = Round(sourceMissionPoint.Position.y);
            float z = Round(sourceMissionPoint.Position.z);

            return x + ", " + y + ", " + z;
        }

        /// <summary>
        /// Keeps two decimals by scaling up by 100, rounding, then scaling back. For example,
        /// 1.23456 becomes 123.456, then 123, then 1.23.
        /// </summary>
        private float Round(float number)
        {
            return Mathf.Round(number * 100f) / 100f;
        }

        /// <summary>
        /// Returns the location name with a leading space, used as the toggle label. It falls back
        /// to " Layer n" for ids with no location. It reads LayerNames without a null check, so it
        /// relies on the handler having run InitLayerNames first.
        /// </summary>
        private string GetLayerName(int layer)
        {
            if (LayerNames.ContainsKey(layer))
            {
                return " " + LayerNames[layer];
            }
            return " Layer " + layer.ToString();
        }

        /// <summary>
        /// Returns the from-text with a leading space, or an empty string when the layer has no
        /// entry.
        /// </summary>
        private string GetLayerFrom(int layer)
        {
            if (LayerFrom.ContainsKey(layer))
            {
                return " " + LayerFrom[layer];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the to-text with a leading space, or an empty string when the layer has no
        /// entry.
        /// </summary>
        private string GetLayerTo(int layer)
        {
            if (LayerTo.ContainsKey(layer))
            {
                return " " + LayerTo[layer];
            }
            return string.Empty;
        }

        /// <summary>
        /// The three dictionaries are always created before the null check, so OnGUI never builds
        /// them again. Dictionary.Add throws on a duplicate Id. If that happens, LayerNames is
        /// already non-null and the partly filled tables are kept.
        /// </summary>
        private void InitLayerNames()
        {
            LayerNames = new Dictionary<int, string>();
            LayerFrom = new Dictionary<int, string>();
            LayerTo = new Dictionary<int, string>();

            List<AutoMissionLocation> locations = AutoMissions.MissionLocations;

            // A null location list leaves all three dictionaries empty but non-null.
            if (locations == null) return;
            for (int i = 0; i < locations.Count; i++)
            {
                LayerNames.Add(locations[i].Id, locations[i].Name);
                LayerFrom.Add(locations[i].Id, locations[i].From);
                LayerTo.Add(locations[i].Id, locations[i].To);
            }
        }
    }//End:Class
    //#############################################################################
    // The GUI that is responsible for editing triggers
    public class TrafficGraphTriggerGuiEditor : MonoBehaviour
    {
        /// <summary>
        /// The trigger whose Events list is edited in place. Adding, removing and retyping events
        /// change this list directly.
        /// </summary>
        private Trigger sourceTrigger;
        /// <summary>
        /// Always the element at currentTriggerEventIndex while that index is at least 0.
        /// </summary>
        private TriggerEvent currentTriggerEvent;
        /// <summary>
        /// The value -1 means no event is selected, either because the trigger has none or because
        /// the last one was removed. EditWindowHandler then draws only the counter and the Add
        /// button.
        /// </summary>
        private int currentTriggerEventIndex = -1;

        private bool editWindowActive = false;
        private Rect editWindowRect;

        /// <summary>
        /// The event-type picker. OnGUI clears this flag whenever the edit window is closed, so the
        /// picker never shows on its own.
        /// </summary>
        private bool selectWindowActive = false;
        private Rect selectWindowRect;

        public void SetTrigger(Trigger sourceTrigger)
        {
            ResetTrigger();

            this.sourceTrigger = sourceTrigger;
            // With an empty event list the index stays at the -1 set by ResetTrigger, so only the
            // Add button appears.
            if (sourceTrigger.Events.Count > 0)
            {
                currentTriggerEventIndex = 0;
                currentTriggerEvent = sourceTrigger.Events[0];
            }

            editWindowActive = true;
        }

        public void ResetTrigger()
        {
            editWindowActive = false;
            selectWindowActive = false;

            sourceTrigger = null;
            currentTriggerEventIndex = -1;
            currentTriggerEvent = null;
        }

        void OnGUI()
        {
            if (Console.Console.visible) return;

            if (!editWindowActive) selectWindowActive = false;
            if (editWindowActive)
            {
                float widthOffset = 0f;
                // While the picker is open, the edit window moves 210 px left so the 200 px picker
                // fits to its right. For example, on a 1920 px screen the edit window sits at x =
                // 1400 and the picker at x = 1710.
                if (selectWindowActive) widthOffset = -210f;

                editWindowRect = new Rect(Screen.width - 310 + widthOffset, 10f, 300f, 600f);
                // GUI.FocusWindow(101) in EditWindowHandler depends on the picker keeping id 101.
                GUI.Window(100, editWindowRect, EditWindowHandler, "Trigger (" + sourceTrigger.Id + ")");
            }

            if (selectWindowActive)
            {
                selectWindowRect = new Rect(Screen.width - 210, 10f, 200f, 600f);
                GUI.Window(101, selectWindowRect, SelectWindowHandler, "Trigger Type");
            }
        }

        void EditWindowHandler(int windowId)
        {
            // setup styles for labels
            var labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.alignment = TextAnchor.LowerLeft;
            labelStyle.normal.textColor = Color.white;

            // display the index of the current trigger event
            var indexLabelRect = new Rect(20, 35f, editWindowRect.width - 40f, 30);
            // The counter is 1-based. With no event selected it reads "0 / count", for example "0
            // / 0".
            GUI.Label(indexLabelRect, "Event: " + (currentTriggerEventIndex + 1).ToString() + " / " + sourceTrigger.Events.Count.ToString(), labelStyle);

            // display the add button
            var btnAddRect = new Rect(editWindowRect.width - 90, 30f, 70f, 30f);
            // Add is drawn before the -1 check, so a trigger with no events can still get its
            // first one.
            if (GUI.Button(btnAddRect, "Add"))
            {
                AddNewEvent();
            }

            if (currentTriggerEventIndex == -1) return;

            // display the event control buttons
            var btnPrevRect = new Rect(20f, 70f, 60f, 30f);
            if (GUI.Button(btnPrevRect, "Prev"))
            {
                PrevEvent();
            }

            var btnNextRect = new Rect(90f, 70f, 60f, 30f);
            if (GUI.Button(btnNextRect, "Next"))
            {
                NextEvent();
            }

            var btnRemoveRect = new Rect(editWindowRect.width - 90f, 70f, 70f, 30f);
            if (GUI.Button(btnRemoveRect, "Remove"))
            {
                RemoveCurrentEvent();
            }

            // display editable fields for the current event
            var typeLabelRect = new Rect(20f, 115f, editWindowRect.width - 40f, 30f);
            GUI.Label(typeLabelRect, "Event Type:", labelStyle);

            // The field is 120 px narrower than the window to leave room for the Select button on
            // the same row.
            var typeRect = new Rect(20, 150, editWindowRect.width - 120f, 30);
            currentTriggerEvent.Type = GUI.TextField(typeRect, currentTriggerEvent.Type);

            var btnSelectRect = new Rect(editWindowRect.width - 90f, 150f, 70f, 30f);
            if (GUI.Button(btnSelectRect, "Select"))
            {
                selectWindowActive = true;
                // Opens the picker and brings window 101 to the front.
                GUI.FocusWindow(101);
            }

            var codeLabelRect = new Rect(20f, 185f, editWindowRect.width - 40f, 30f);
            GUI.Label(codeLabelRect, "Event Code:", labelStyle);

            var codeRect = new Rect(20, 220, editWindowRect.width - 40f, editWindowRect.height - 220f - 20f);
            // Code is stored as semicolon-separated key=value pairs and shown with one pair per
            // line. For example, "Target=X;Method=Y" is shown as two lines. Every frame the edited
            // text is turned back into semicolons, so a typed newline becomes a separator. A
            // trailing ';', as in the No Winker preset, appears as an empty last line.
            string formattedCode = currentTriggerEvent.Code.Replace(';', '\n');
            formattedCode = GUI.TextArea(codeRect, formattedCode);
            currentTriggerEvent.Code = formattedCode.Replace('\n', ';');
        }

        /// <summary>
        /// Each preset button overwrites both Type and Code of the current event and closes the
        /// picker. The buttons stack 40 px apart from y = 30 through btnIndex, so a new preset
        /// needs its own btnIndex++ after it.
        /// </summary>
        void SelectWindowHandler(int windowId)
        {
            // display a cancel button
            var btnCancelRect = new Rect(10f, selectWindowRect.height - 40f, selectWindowRect.width - 20f, 30f);
            // Cancel closes the picker and leaves Type and Code unchanged.
            if (GUI.Button(btnCancelRect, "Cancel"))
            {
                selectWindowActive = false;
            }

            int btnIndex = 0;

            var btnExecuteScriptRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnExecuteScriptRect, "Execute Script"))
            {
                currentTriggerEvent.Type = "ExecuteScript";
                currentTriggerEvent.Code = "Target=N/A;Method=N/A";
                selectWindowActive = false;
            }
            btnIndex++;

            var btnStartCameraRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnStartCameraRect, "Start Cinematic Camera"))
            {
                // start a cinematic camera at the current position
                Vector3 position = CoreController.Instance.editorCamera.transform.position;
                string positionString = string.Empty;
                positionString += (Mathf.Round(position.x * 10) / 10).ToString(CultureInfo.InvariantCulture) + ",";
                positionString += (Mathf.Round(position.y * 10) / 10).ToString(CultureInfo.InvariantCulture) + ",";
                positionString += (Mathf.Round(position.z * 10) / 10).ToString(CultureInfo.InvariantCulture);

                currentTriggerEvent.Type = "ExecuteScript";
                currentTriggerEvent.Code = "Target=CinematicCamera;Method=StartCamera;Position=" + positionString +
                    ";MoveTo=" + positionString + ";MoveTime=0;MoveDelay=0;MoveType=Linear";
                selectWindowActive = false;
            }
            btnIndex++;

            var btnStopCameraRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnStopCameraRect, "Stop Cinematic Camera"))
            {
                currentTriggerEvent.Type = "ExecuteScript";
                currentTriggerEvent.Code = "Target=CinematicCamera;Method=StopCamera";
                selectWindowActive = false;
            }
            btnIndex++;

            var btnDestroyCarRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnDestroyCarRect, "Destroy Car"))
            {
                currentTriggerEvent.Type = "DestroyCar";
                // The preset sets each If...EdgeId key to -1. What -1 means is decided by whatever
                // reads the event.
                currentTriggerEvent.Code = "IfPathEdgeId=-1;IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPrevEdgeId=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnStopCarRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnStopCarRect, "Crash Car"))
            {
                currentTriggerEvent.Type = "CrashCar";
                currentTriggerEvent.Code = "IfPathEdgeId=-1;IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPrevEdgeId=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnSetKinematicRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnSetKinematicRect, "Set Car Kinematic"))
            {
                currentTriggerEvent.Type = "SetCarKinematic";
                currentTriggerEvent.Code = "IfPathEdgeId=-1;IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPrevEdgeId=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnSetDynamicRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnSetDynamicRect, "Set Car Dynamic"))
            {
                currentTriggerEvent.Type = "SetCarDynamic";
                currentTriggerEvent.Code = "IfPathEdgeId=-1;IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPrevEdgeId=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnDivertRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnDivertRect, "Divert Car"))
            {
                currentTriggerEvent.Type = "DivertCar";
                currentTriggerEvent.Code = "Diversion=0;Time=0;IfPathEdgeId=-1;IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPrevEdgeId=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnDriveToOppositeRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnDriveToOppositeRect, "Drive To Opposite"))
            {
                currentTriggerEvent.Type = "DriveToOpposite";
                currentTriggerEvent.Code = "Time=0;IfPathEdgeId=-1;IfCurrentEdgeId=-1;IfNextEdgeId=-1;IfPrevEdgeId=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnWarpCarRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnWarpCarRect, "Warp Car"))
            {
                currentTriggerEvent.Type = "WarpCar";
                // The preset sets EdgeId and EdgeDistance to -1 and includes no If...EdgeId keys.
                currentTriggerEvent.Code = "EdgeId=-1;EdgeDistance=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnDangerousOvertakingRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnDangerousOvertakingRect, "Dangerous Overtaking (DS)"))
            {
                currentTriggerEvent.Type = "DangerousOvertaking";
                currentTriggerEvent.Code = "EdgeId=-1;EdgeDistance=-1"; // default
                selectWindowActive = false;
            }
            btnIndex++;

            var btnNoWinkerRect = new Rect(10, 30 + 40 * btnIndex, selectWindowRect.width - 20f, 30);
            if (GUI.Button(btnNoWinkerRect, "No Winker (DS)"))
            {
                currentTriggerEvent.Type = "NoWinker";
                currentTriggerEvent.Code = "EdgeId=-1;";
                selectWindowActive = false;
            }
        }

        /// <summary>
        /// Appends a new blank event, selects it as the last element and opens the picker so its
        /// type can be chosen right away.
        /// </summary>
        private void AddNewEvent()
        {
            TriggerEvent newEvent = new TriggerEvent();
            sourceTrigger.Events.Add(newEvent);
            currentTriggerEvent = sourceTrigger.Events[sourceTrigger.Events.Count - 1];
            currentTriggerEventIndex = sourceTrigger.Events.Count - 1;

            selectWindowActive = true;
        }

        /// <summary>
        /// Steps back with wrap-around. For example, with 3 events, index 0 goes to 2. The handler
        /// only calls this when the index is at least 0, so the list is non-empty.
        /// </summary>
        private void PrevEvent()
        {
            currentTriggerEventIndex--;
            if (currentTriggerEventIndex < 0)
            {
                currentTriggerEventIndex = sourceTrigger.Events.Count - 1;
            }

            currentTriggerEvent = sourceTrigger.Events[currentTriggerEventIndex];
        }

        /// <summary>
        /// Steps forward with wrap-around. For example, with 3 events, index 2 goes to 0.
        /// </summary>
        private void NextEvent()
        {
            currentTriggerEventIndex++;
            if (currentTriggerEventIndex == sourceTrigger.Events.Count)
            {
                currentTriggerEventIndex = 0;
            }

            currentTriggerEvent = sourceTrigger.Events[currentTriggerEventIndex];
        }

        /// <summary>
        /// After removing index i, selects i - 1, or 0 when i was 0. For example, in [A, B, C],
        /// removing index 2 selects B at 1, and removing index 0 selects B at its new index 0. When
        /// the list becomes empty, currentTriggerEvent still holds the removed event, but the
        /// handler returns at the -1 check before using it.
        /// </summary>
        private void RemoveCurrentEvent()
        {
            sourceTrigger.Events.RemoveAt(currentTriggerEventIndex);

            if (sourceTrigger.Events.Count == 0)
            {
                currentTriggerEventIndex = -1; // we removed the only event
                return;
            }

            currentTriggerEventIndex--;
            if (currentTriggerEventIndex < 0)
            {
                currentTriggerEventIndex = 0;
            }

            currentTriggerEvent = sourceTrigger.Events[currentTriggerEventIndex];
        }
    }//End:Class
}//End:Namespace

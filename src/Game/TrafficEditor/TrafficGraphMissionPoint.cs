/*
 * Editor-side marker for a traffic mission point: one Init overload creates a new MissionPoint and
 * registers it with the traffic model, while the other wraps a point that already exists. Both
 * label it "P" plus its Id. Update polls the point's Layer every frame and repaints the geometry
 * only when the layer has changed, so the tint follows layer edits made elsewhere. Highlighting
 * overrides the tint with white until it is cleared. A drag moves the transform, snaps it to the
 * grid when enabled, and writes the result back to the model point. Destroy removes only the model
 * entry and leaves the GameObject alone.
 */
using UnityEngine;
using Game.TrafficSimulator;
using Game.Traffic;

namespace Game.TrafficEditor {
    public class TrafficGraphMissionPoint : TrafficObject {

        /// <summary>
        /// Static, so one toggle and one grid size apply to every mission point; a change takes
        /// effect on each point's next drag.
        /// </summary>
        public static bool SnapToGrid = false;
        public static float GridSize = 0.5f;

        /// <summary>
        /// There are ten layer colors, and UpdateGeometryColor cycles layers through them in steps
        /// of ten.
        /// </summary>
        public static Color 
            ColorLayer0 = new Color (0.57f, 0.18f, 0.04f, 1.0f),
            ColorLayer1 = new Color (0.612f, 0.137f, 0.357f, 1.0f),
            ColorLayer2 = new Color (0.137f, 0.355f, 0.612f, 1.0f),
            ColorLayer3 = new Color (0.972549f, 0.85490197f, 0.19607843f, 1.0f),
            ColorLayer4 = new Color (0.137f, 0.612f, 0.355f, 1.0f),
            ColorLayer5 = new Color (0.49019608f, 0.36078432f, 0.28627452f, 1.0f),
            ColorLayer6 = new Color (0.11764706f, 0.654902f, 0.7647059f, 1.0f),
            ColorLayer7 = new Color (0.46666667f, 0.5176471f, 0.15294118f, 1.0f),
            ColorLayer8 = new Color (0.3137255f, 0.59607846f, 0.44313726f, 1.0f),
            ColorLayer9 = new Color (0.8627451f, 0.078431375f, 0.14509805f, 1.0f);

        // References
        public GameObject geometry;
        public GameObject selector;

        // Data
        public MissionPoint sourceMissionPoint;

        // Geometry
        private Vector3 position;

        // Presentation 
        private Color color = new Color (0.57f, 0.18f, 0.04f, 1.0f);
        /// <summary>
        /// -1 makes the first Update see a change for any non-negative layer, so the initial tint
        /// is set there.
        /// </summary>
        private int lastLayer = -1;

        /// <summary>
        /// Rounds x and z to the nearest multiple of GridSize and leaves y as it is. For example,
        /// with a grid of 0.5, x = 1.3 gives 1.3 / 0.5 = 2.6, which rounds to 3, so x becomes 1.5.
        /// </summary>
        public static Vector3 ComputeSnappedPosition(Vector3 sourcePosition) {
            if (!SnapToGrid)
                return sourcePosition;

            sourcePosition.x = Mathf.Round(sourcePosition.x / GridSize) * GridSize;
            sourcePosition.z = Mathf.Round(sourcePosition.z / GridSize) * GridSize;

            return sourcePosition;
        }

        public void Init(Vector3 position) {
            this.position = position;

            geometry.GetComponent<Renderer>().material.color = color;

            sourceMissionPoint = new MissionPoint (position);
            graphEditor.trafficEditor.trafficModel.AddMissionPoint (sourceMissionPoint);
            idLabel.text = "P" + sourceMissionPoint.Id;

            selector.SetActive (false);
            // The reset makes the next Update repaint with this point's layer color even if an
            // earlier point had the same layer.
            lastLayer = -1;
        }

        /// <summary>
        /// Wraps an existing model point without adding it to the model again.
        /// </summary>
        public void Init(MissionPoint sourceMissionPoint) {
            this.position = sourceMissionPoint.Position;
            geometry.GetComponent<Renderer>().material.color = color;
            this.sourceMissionPoint = sourceMissionPoint;
            idLabel.text = "P" + sourceMissionPoint.Id;
            selector.SetActive (false);
            lastLayer = -1;
        }

        /// <summary>
        /// Only the model side is removed; destroying the GameObject is left to the caller.
        /// </summary>
        public void Destroy() {
            graphEditor.trafficEditor.trafficModel.RemoveMissionPoint (sourceMissionPoint);
        }

        protected override void ApplySelected() {
            selector.SetActive (Selected);
        }

        protected override void ApplyHighlighted() {
            if (Highlighted) {
                geometry.GetComponent<Renderer>().material.color = Color.white;
            } else {
                geometry.GetComponent<Renderer>().material.color = color;
            }
        }

        /// <summary>
        /// Only the geometry is hidden in Simulate, so the object itself stays active and keeps
        /// updating.
        /// </summary>
        protected override void ApplyMode() {
            geometry.SetActive (Mode != TrafficEditorMode.Simulate);
        }

        protected override void Start () {
            base.Start ();
        }

        protected override void Update () {
            base.Update ();

            if (sourceMissionPoint != null && lastLayer != sourceMissionPoint.Layer) {
                lastLayer = sourceMissionPoint.Layer;
                UpdateGeometryColor ();
            }
        }

        /// <summary>
        /// Deltas build up in the unsnapped position field, not on the snapped transform, so small
        /// moves are not lost. With a grid of 0.5, two 0.2 moves give 0.4, which snaps to 0.5;
        /// snapping from the transform would round each 0.2 back to 0.
        /// </summary>
        private void OnDraggingMoved(Vector3 moveDeltaPosition) {
            if (Mode == TrafficEditorMode.TrafficGraphEditor) {
                position += moveDeltaPosition;

                // Copying y from the transform keeps a drag from changing the point's height.
                position.y = transform.position.y;
                transform.position = ComputeSnappedPosition (position);

                sourceMissionPoint.Position = transform.position;
            }
        }

        /// <summary>
        /// Layers 0 to 39 map to ColorLayer(layer mod 10), so layer 23 uses ColorLayer3. Any other
        /// layer keeps the previous color.
        /// </summary>
        private void UpdateGeometryColor() {
            switch (sourceMissionPoint.Layer) {
            case 0: color = ColorLayer0; break;
            case 1: color = ColorLayer1; break;
            case 2: color = ColorLayer2; break;
            case 3: color = ColorLayer3; break;
            case 4: color = ColorLayer4; break;
            case 5: color = ColorLayer5; break;
            case 6: color = ColorLayer6; break;
            case 7: color = ColorLayer7; break;
            case 8: color = ColorLayer8; break;
            case 9: color = ColorLayer9; break;
            case 10: color = ColorLayer0; break;
            case 11: color = ColorLayer1; break;
            case 12: color = ColorLayer2; break;
            case 13: color = ColorLayer3; break;
            case 14: color = ColorLayer4; break;
            case 15: color = ColorLayer5; break;
            case 16: color = ColorLayer6; break;
            case 17: color = ColorLayer7; break;
            case 18: color = ColorLayer8; break;
            case 19: color = ColorLayer9; break;
            case 20: color = ColorLayer0; break;
            case 21: color = ColorLayer1; break;
            case 22: color = ColorLayer2; break;
            case 23: color = ColorLayer3; break;
            case 24: color = ColorLayer4; break;
            case 25: color = ColorLayer5; break;
            case 26: color = ColorLayer6; break;
            case 27: color = ColorLayer7; break;
            case 28: color = ColorLayer8; break;
            case 29: color = ColorLayer9; break;
            case 30: color = ColorLayer0; break;
            case 31: color = ColorLayer1; break;
            case 32: color = ColorLayer2; break;
            case 33: color = ColorLayer3; break;
            case 34: color = ColorLayer4; break;
            case 35: color = ColorLayer5; break;
            case 36: color = ColorLayer6; break;
            case 37: color = ColorLayer7; break;
            case 38: color = ColorLayer8; break;
            case 39: color = ColorLayer9; break;
            }

            // While highlighted, the white tint stays; ApplyHighlighted applies the cached color
            // once the highlight clears.
            if (!Highlighted) {
                geometry.GetComponent<Renderer>().material.color = color;
            }
        }

    }

}

/*
 * Editor marker for a traffic trigger: Init either creates a trigger at a position and adds it to
 * the traffic model, or wraps one that already exists, and labels it "T" plus its Id. Both paths
 * then link the simulator-side Trigger component on the same object to the model trigger and to
 * the scene's Simulator. A drag in graph-editor mode moves the transform without snapping and
 * writes the position to the model trigger. Destroy removes only the model entry.
 */
using UnityEngine;
using TrafficTrigger = Game.Traffic.Trigger;
using TrafficSimulatorTrigger = Game.TrafficSimulator.Trigger;
using Game.TrafficSimulator;
using Game.Traffic;

namespace Game.TrafficEditor {
    public class TrafficGraphTrigger : TrafficObject {

        private Color color = new Color (0.69f, 0.31f, 0.07f, 1f);

        // References
        public GameObject geometry;
        public GameObject selector;

        // Data
        public TrafficTrigger sourceTrigger;

        // Init
        public void Init(Vector3 position) {
            geometry.GetComponent<Renderer>().material.color = color;
            sourceTrigger = new TrafficTrigger (position);

            graphEditor.trafficEditor.trafficModel.AddTrigger (sourceTrigger);
            idLabel.text = "T" + sourceTrigger.Id;

            InitTriggerComponent ();
            selector.SetActive (false);
        }

        public void Init(TrafficTrigger sourceTrigger) {
            geometry.GetComponent<Renderer>().material.color = color;
            this.sourceTrigger = sourceTrigger;
            idLabel.text = "T" + sourceTrigger.Id;

            InitTriggerComponent ();
            selector.SetActive (false);
        }

        public void Destroy() {
            graphEditor.trafficEditor.trafficModel.RemoveTrigger (sourceTrigger);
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

        protected override void ApplyMode() {
            geometry.SetActive (Mode != TrafficEditorMode.Simulate);
        }

        protected override void Start () {
            base.Start ();
        }

        protected override void Update () {
            base.Update ();
        }

        private void OnDraggingMoved(Vector3 moveDeltaPosition) {
            if (Mode == TrafficEditorMode.TrafficGraphEditor) {
                transform.position += moveDeltaPosition;
                sourceTrigger.Position = transform.position;
            }
        }

        /// <summary>
        /// The simulator component is optional; without it nothing is linked. When it is present,
        /// an object named "Simulator" must exist in the scene, because Find returns null
        /// otherwise.
        /// </summary>
        private void InitTriggerComponent() {
            TrafficSimulatorTrigger trigger = GetComponent<TrafficSimulatorTrigger> ();
            if (trigger != null) {
                trigger.SourceTrigger = sourceTrigger;
                trigger.Simulator = GameObject.Find ("Simulator").GetComponent<Simulator> ();
            }
        }

    }

}

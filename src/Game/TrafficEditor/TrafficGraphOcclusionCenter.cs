/*
 * Editor marker for an occlusion center: each Update, while a simulator exists, it sends its
 * transform and radius to the car-area, pedestrian and static-car culling, and the safe zone to
 * the first two. Destroy clears those three culling targets. A magenta circle of the radius is
 * drawn around the marker with a LineRenderer and redrawn on Init, Reinit and drag. A radius
 * change reaches the culling on the next Update, but the circle only after a redraw.
 */
using UnityEngine;
using Game.Traffic;
using Game.TrafficSimulator;
using Game.Core;

namespace Game.TrafficEditor {
    public class TrafficGraphOcclusionCenter : TrafficObject {

        // References
        public GameObject geometry;
        public GameObject selector;

        public LineRenderer lineRenderer;

        // Occlusion data
        public float radius = 150f;
        /// <summary>
        /// The safe zone is not sent to the static-car controller.
        /// </summary>
        public float safeZone = 30f;

        private Color color = new Color (0.066f, 0.459f, 0.690f, 1f);

        public void Init(Vector3 position) {
            geometry.GetComponent<Renderer>().material.color = color;
            idLabel.text = "O";

            selector.SetActive (false);

            RenderCircle ();
        }

        public void Reinit() {
            RenderCircle ();
        }

        public void Destroy() {
            if (CoreController.Instance.simulator != null) {
                CoreController.Instance.simulator.CarsAreaCulling.CullingTarget = null;
                CoreController.Instance.simulator.pedestriansController.CullingTarget = null;
                CoreController.Instance.simulator.staticCarsController.CullingTarget = null;
            }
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
        /// Empty override, so the marker is shown in every mode, including Simulate.
        /// </summary>
        protected override void ApplyMode() {
        }

        protected override void Start () {
            base.Start ();
        }

        protected override void Update () {
            base.Update ();

            if (CoreController.Instance.simulator != null) {
                CoreController.Instance.simulator.CarsAreaCulling.CullingTarget = transform;
                CoreController.Instance.simulator.CarsAreaCulling.CullingRadius = radius;
                CoreController.Instance.simulator.CarsAreaCulling.CullingSafeZone = safeZone;

                CoreController.Instance.simulator.pedestriansController.CullingTarget = transform;
                CoreController.Instance.simulator.pedestriansController.CullingRadius = radius;
                CoreController.Instance.simulator.pedestriansController.CullingSafeZone = safeZone;

                CoreController.Instance.simulator.staticCarsController.CullingTarget = transform;
                CoreController.Instance.simulator.staticCarsController.CullingRadius = radius;
            }
        }

        /// <summary>
        /// Unlike the other markers, the move has no mode check and no snapping.
        /// </summary>
        private void OnDraggingMoved(Vector3 moveDeltaPosition) {
            transform.position += moveDeltaPosition;
            RenderCircle ();
        }

        private void RenderCircle() {
            // Configure the line renderer
            lineRenderer.SetColors (Color.magenta, Color.magenta);

            // 100 segments of 2π/100 ≈ 0.0628 rad each; the extra vertex closes the loop.
            int segments = 100;
            float oneTurnRads = 2f * Mathf.PI;
            float singleSegmentRads = oneTurnRads / segments;

            lineRenderer.SetWidth (1, 1);
            lineRenderer.SetVertexCount (segments + 1);

            float angle = 0f;
            for (int i=0; i<segments; ++i) {
                Vector3 point = GetCirclePoint( angle, 0.5f );
                lineRenderer.SetPosition (i, point);

                angle += singleSegmentRads;
            }

            // The last vertex repeats angle 0 exactly instead of relying on 100 summed float steps
            // reaching 2π.
            lineRenderer.SetPosition (segments, GetCirclePoint( 0f, 0.5f ));

        }

        /// <summary>
        /// Returns a point on the circle around the current transform, raised by yShift. For
        /// example, radius 150 at angle 0 gives origin.x + 150 with the same z.
        /// </summary>
        private Vector3 GetCirclePoint(float angle, float yShift) {
            // Compute position given radius and angle
            Vector3 origin = transform.position;
            Vector3 result = origin;

            result.y += yShift;
            result.x = origin.x + radius * Mathf.Cos(angle);
            result.z = origin.z + radius * Mathf.Sin(angle);

            return result;
        }
    }

}

/*
 * Base class for the editor markers: each of the four state properties runs its virtual Apply hook
 * only when the value actually changes, so repeating the same value does no work. Awake hides the
 * label canvas. While DisplayCanvas is true, Update keeps the canvas turned to the main camera and
 * scaled with its depth, so the label keeps a steady screen size. Subclasses must call base.Update
 * for this alignment to happen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.TrafficEditor {
    public class TrafficObject : MonoBehaviour {

        // references
        public Canvas canvas;
        public Text idLabel;
        public GraphEditor graphEditor;

        private bool selected;
        /// <summary>
        /// The field starts false, so setting false first does not call ApplySelected.
        /// </summary>
        public bool Selected { 
            get { return selected; }
            set { 
                if (selected != value) {
                    selected = value;
                    ApplySelected();
                }
            }
        }
       
        private bool highlighted;
        public bool Highlighted { 
            get { return highlighted; }
            set { 
                if (highlighted != value) {
                    highlighted = value;
                    ApplyHighlighted();
                }
            }
        }

        /// <summary>
        /// Starts at the enum's default value; setting that same value first does not call
        /// ApplyMode.
        /// </summary>
        private TrafficEditorMode mode;
        public TrafficEditorMode Mode { 
            get { return mode; }
            set { 
                if (mode != value) {
                    mode = value;
                    ApplyMode();
                }
            }
        }

        private bool displayCanvas;
        public bool DisplayCanvas { 
            get { return displayCanvas; }
            set { 
                if (displayCanvas != value) {
                    displayCanvas = value;
                    ApplyDisplayCanvas();
                }
            }
        }

        protected virtual void ApplySelected() {

        }

        protected virtual void ApplyHighlighted() {

        }

        protected virtual void ApplyMode() {
            
        }


        protected virtual void Start () {

        }

        protected virtual void Update () {
            if (displayCanvas) {
                AlignCanvas ();
            }
        }

        /// <summary>
        /// Assumes canvas is assigned; the label stays hidden until DisplayCanvas is set true.
        /// </summary>
        protected virtual void Awake() {
            canvas.gameObject.SetActive (false);
        }

        protected virtual void ApplyDisplayCanvas() {
            canvas.gameObject.SetActive (displayCanvas);

            if (displayCanvas) {
                AlignCanvas ();
            }
        }

        /// <summary>
        /// Scale is 0.0008 times the distance along the camera's forward axis; at depth 100 it is
        /// 0.08. Copying the camera rotation makes the canvas face the view.
        /// </summary>
        private void AlignCanvas() {
            // Canvas is align with the plane formed by Camera.main

            Camera cam = Camera.main;
            // Without a main camera the canvas keeps its last scale and rotation.
            if (cam == null)
                return;

            Plane camPlane = new Plane (cam.transform.forward, cam.transform.position);
            float depth = camPlane.GetDistanceToPoint (canvas.transform.position);

            float scale = 0.0008f * depth;
            canvas.transform.localScale = new Vector3(scale, scale, scale);
            canvas.transform.rotation = cam.transform.rotation;
        }

    }

}

/*
 * Editor view of a traffic lights controller. It creates or wraps the model LightsController and
 * keeps the model position in step with drags in edit mode. If a TrafficSimulator.LightsController
 * component is on the same object, it is linked to that model and to the scene's Simulator. The
 * marker is hidden in simulate mode and turns white while highlighted.
 */
using UnityEngine;
using Game.Traffic;

namespace Game.TrafficEditor
{
	public class TrafficGraphLightsController : TrafficObject
	{
		public GameObject geometry;
		public GameObject selector;

        public LightsController sourceLightsController;
        public TrafficSimulator.LightsController lightsController;

        Color color = new Color(0.416f, 0.494f, 0.059f, 1.0f);
        
		/// <summary>
		/// Creates a new model controller at position and registers it with the traffic model; the
		/// other overload wraps an existing controller without registering it.
		/// </summary>
		public void Init(Vector3 position)
		{
			geometry.GetComponent<Renderer>().material.color = color;

			sourceLightsController = new LightsController(position);
			graphEditor.trafficEditor.trafficModel.AddLightsController(sourceLightsController);

			idLabel.text = "L" + sourceLightsController.Id;

            InitLightsControllerComponent();

			selector.SetActive(false);
		}

		public void Init(LightsController sourceLightsController)
		{
			geometry.GetComponent<Renderer>().material.color = color;

			this.sourceLightsController = sourceLightsController;

			idLabel.text = "L" + sourceLightsController.Id;

            InitLightsControllerComponent();

			selector.SetActive(false);
		}

		public void Destroy()
		{
			graphEditor.trafficEditor.trafficModel.RemoveLightsController(sourceLightsController);
		}

		protected override void ApplySelected()
		{
			selector.SetActive(Selected);
		}

		protected override void ApplyHighlighted()
		{
			if(Highlighted == true)
			{
				geometry.GetComponent<Renderer>().material.color = Color.white;
			}
			else
			{
                geometry.GetComponent<Renderer>().material.color = color;
			}
		}

		protected override void ApplyMode()
		{
			if(Mode == TrafficEditorMode.Simulate)
			{
				geometry.SetActive(false);
			}
			else
			{
				geometry.SetActive(true);
			}
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// Drags move the object only in edit mode, and the model position is then copied from the
		/// transform so the two stay equal.
		/// </summary>
		void OnDraggingMoved(Vector3 moveDeltaPosition)
		{
			if(Mode == TrafficEditorMode.Edit)
			{
                transform.position += moveDeltaPosition;
                sourceLightsController.Position = transform.position;
			}
		}

        /// <summary>
        /// Wiring runs only when the component exists; the simulator is found through the
        /// GameObject named "Simulator".
        /// </summary>
        void InitLightsControllerComponent()
        {
            lightsController = GetComponent<TrafficSimulator.LightsController>();

            if(lightsController != null)
            {
                TrafficSimulator.Simulator simulator = GameObject.Find("Simulator").GetComponent<TrafficSimulator.Simulator>();

                lightsController.SourceLightsController = sourceLightsController;
                lightsController.Simulator = simulator;
            }
        }
	}
}

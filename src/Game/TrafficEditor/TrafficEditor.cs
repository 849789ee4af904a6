/*
 * Drives an in-game editor for a traffic graph. Each frame, Update reads the mouse and keyboard to
 * select, add, connect and delete graph objects through the GraphEditor on the same GameObject.
 * OnGUI draws the mode toolbar, the file buttons and the modal windows. The current Model is
 * shared with the Simulator found on the "Simulator" object: Awake starts the simulation on an
 * empty model, and every replace or merge stops the simulator, changes the graph, then restarts
 * it. Drawing an edge is a right-button press, drag and release sequence held in drawingEdge and
 * drawnEdgeStartNode, which RenderDrawnEdge previews with the LineRenderer.
 */
using UnityEngine;
using Game.TrafficEditor;
using Game.Traffic;
using Game.TrafficSimulator;

namespace Game.TrafficEditor
{
	public class TrafficEditor : MonoBehaviour
	{
		/// <summary>
		/// Preview line for an edge being drawn; Awake configures it but never looks it up, so it
		/// must be assigned beforehand.
		/// </summary>
		public LineRenderer lineRenderer;

		public GraphEditor graphEditor;

		public Model trafficModel;
		public Simulator trafficSimulator;
		public SimulatorLoader trafficSimulatorLoader;

		public TrafficGraphTriggerGuiEditor trafficGraphTriggerGuiEditor;
		public TrafficGraphEdgeGuiEditor trafficGraphEdgeGuiEditor;
		public TrafficLightsGuiEditor trafficLightsGuiEditor;
		public TrafficGraphLightsControllerGuiEditor trafficLightsControllerGuiEditor;
		public TrafficGraphMissionPointGuiEditor trafficGraphMissionPointGuiEditor;
		public TrafficLightsGuiManager trafficLightsGuiManager;

		/// <summary>
		/// True only between a right-button press on a node and the matching release or Escape;
		/// drawnEdgeStartNode is non-null for exactly that span.
		/// </summary>
		public bool drawingEdge;
		public TrafficGraphNode drawnEdgeStartNode;
		/// <summary>
		/// Captured from Left Shift at the moment the right button is pressed and passed to AddEdge
		/// on release.
		/// </summary>
		public bool drawingBezier;

		/// <summary>
		/// Toggled by F5; while true the label-type window is drawn.
		/// </summary>
		public bool idLabelsVisible;

		TrafficEditorMode mode;

		/// <summary>
		/// Index order matters: OnGUI maps toolbar index 0 to Edit and 1 to Simulate.
		/// </summary>
		string[] modes = { "Edit", "Simulate" };
		int modeIndex;

		/// <summary>
		/// Lets the window background texture be built on the first OnGUI pass only, since OnGUI
		/// runs several times per frame.
		/// </summary>
		bool guiSetup;

		bool saveLoadWindowActive;
		/// <summary>
		/// Placeholder size; the real centred rect is computed each time the window is opened.
		/// </summary>
		Rect saveLoadWindowRect = new Rect(0, 0, 100, 100);

		/// <summary>
		/// Empty means no directory chosen yet; the Desktop path is filled in the first time the
		/// window opens.
		/// </summary>
		string saveLoadWindowDirectory = string.Empty;
		string saveLoadWindowFilename = string.Empty;

		/// <summary>
		/// Set by ActivateErrorWindow after a short delay, not directly by DisplayError.
		/// </summary>
		bool errorWindowActive;
		string errorWindowText = string.Empty;
		Rect errorWindowRect = new Rect(0, 0, 100, 100);

		// labels windows variables
		bool labelTypesNodesVisible = true;
		bool labelTypesEdgesVisible = true;
		bool labelTypesTriggersVisible = true;
		bool labelTypesLightsControllersVisible = true;
		bool labelTypesMissionPointsVisible = true;
		Rect labelTypesWindowRect = new Rect(540, 50, 320, 50);

		// Static methods

		public static bool MouseNearestIntersection(out RaycastHit hit)
		{
			// RaycastAll returns hits in no defined order, so the loop keeps the one closest to
			// the ray origin, comparing squared distances to avoid square roots. Example: hits at
			// distances 5 and 3 give 25 and 9, so the second is chosen. With no hit, a default
			// RaycastHit is returned together with false.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);

			if(hits == null || hits.Length == 0)
			{
				hit = new RaycastHit();
				return false;
			}
			
			float minimalSqrDistance = (ray.origin - hits[0].point).sqrMagnitude;
			hit = hits[0];
			for(int i = 1; i < hits.Length; ++i)
			{
				float sqrDistance = (ray.origin - hits[i].point).sqrMagnitude;
				if(sqrDistance < minimalSqrDistance)
				{
					minimalSqrDistance = sqrDistance;
					hit = hits[i];
				}
			}
			
			return true;
		}
		
		public static bool MouseNearestIntersectionMask(LayerMask mask, out RaycastHit hit)
		{
			// Same nearest-hit search as MouseNearestIntersection, restricted to colliders on the
			// layers in mask.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, mask);
			
			if(hits == null || hits.Length == 0)
			{
				hit = new RaycastHit();
				return false;
			}
			
			float minimalSqrDistance = (ray.origin - hits[0].point).sqrMagnitude;
			hit = hits[0];
			for(int i = 1; i < hits.Length; ++i)
			{
				float sqrDistance = (ray.origin - hits[i].point).sqrMagnitude;
				if(sqrDistance < minimalSqrDistance)
				{
					minimalSqrDistance = sqrDistance;
					hit = hits[i];
				}
			}
			
			return true;
		}
		
		public static bool MouseIntersectsGround(out Vector3 groundIntersection)
		{
			// A single Raycast already yields the closest hit on the Ground or Baseground layers;
			// on a miss the output is Vector3.zero and the result false.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			LayerMask mask = LayerMask.GetMask(new string[] { "Ground", "Baseground" });
			
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
			{
				groundIntersection = hit.point;
				return true;
			}
			
			groundIntersection = Vector3.zero;
			return false;
		}

		// Instance methods

		public TrafficEditorMode Mode
		{
			get
			{
				return mode;
			}

			set
			{
				// Values other than Edit and Simulate are ignored.
				if(value == TrafficEditorMode.Edit)
				{
					SetEditMode();
				}
				else if(value == TrafficEditorMode.Simulate)
				{
					SetSimulateMode();
				}
			}
		}

		public void SetEditMode()
		{
			// Returning early makes repeated calls cheap and keeps objects from being told the
			// same mode twice.
			if(mode == TrafficEditorMode.Edit)
			{
				return;
			}
			
			mode = TrafficEditorMode.Edit;

			for(int i = 0; i < graphEditor.objects.Count; ++i)
			{
				graphEditor.objects[i].Mode = TrafficEditorMode.Edit;
			}
		}
		
		public void SetSimulateMode()
		{
			if(mode == TrafficEditorMode.Simulate)
			{
				return;
			}
			
			mode = TrafficEditorMode.Simulate;
			// Clears the selection and resets the traffic lights editor before every object is
			// switched to simulation.
			graphEditor.SelectObject(null);

			trafficLightsGuiEditor.ResetTrafficLights();
			
			for(int i = 0; i < graphEditor.objects.Count; ++i)
			{
				graphEditor.objects[i].Mode = TrafficEditorMode.Simulate;
			}
		}

		public void HideLines()
		{
			// Called only from the Hide Lines button, which is drawn in simulate mode.
			for(int i = 0; i < graphEditor.edges.Count; ++i)
			{
				graphEditor.edges[i].HideLine();
			}
		}

		public void NewLevel()
		{
			// Closes the lights manager and clears the selection, then swaps in an empty model,
			// which also restarts the simulator.
			trafficLightsGuiManager.Hide();

			graphEditor.SelectObject(null);
			ReplaceTrafficModel(new Model());
		}

		void OnGUI()
		{
			// With no CoreController present the GUI is still drawn; it is skipped only when the
			// console is open or the controller disables developer GUI.
			if(Game.Console.Console.visible)
			{
				return;
			}
			
			if(Game.Core.CoreController.Instance != null && !Game.Core.CoreController.Instance.renderDevelGui)
			{
				return;
			}

			// GetStyle returns the skin's shared style object, so these settings also apply to any
			// later label that uses it.
			GUIStyle labelStyle = GUI.skin.GetStyle("Label");
			labelStyle.alignment = TextAnchor.LowerLeft;
			labelStyle.normal.textColor = Color.white;

			if(!guiSetup)
			{
				guiSetup = true;

				// A 2x2 dark grey texture is applied to every window state so all windows share
				// one opaque background.
				Texture2D windowTexture = new Texture2D(2, 2);
				
				Color[] colors = new Color[4];
				for(int i = 0; i < colors.Length; ++i)
				{
					colors[i] = new Color(0.2f, 0.2f, 0.2f, 1f);
				}
				windowTexture.SetPixels(colors);
				windowTexture.Apply();
				
				GUI.skin.window.normal.background = windowTexture;
				GUI.skin.window.active.background = windowTexture;
				GUI.skin.window.focused.background = windowTexture;
				GUI.skin.window.onNormal.background = windowTexture;
				GUI.skin.window.onActive.background = windowTexture;
				GUI.skin.window.onFocused.background = windowTexture;
			}

			// Bottom-right toolbar: x = Screen.width - 310 with width 300 leaves a 10 px right
			// margin. The mode changes only when the returned index differs from the stored one.
			int modeIndexHelper = GUI.Toolbar(new Rect(Screen.width - 310, Screen.height - 40, 300, 30), modeIndex, modes);
			if(modeIndexHelper != modeIndex)
			{
				modeIndex = modeIndexHelper;

				if(modeIndex == 0)
				{
					SetEditMode();
				}
				else if(modeIndex == 1)
				{
					SetSimulateMode();
				}
			}

			if(modeIndex == 1)
			{
				if(GUI.Button(new Rect(Screen.width - 160, Screen.height - 80, 150, 30), "Hide Lines"))
				{
					HideLines();
				}
			}

			// new level button
			if(GUI.Button(new Rect(10, 10, 100, 30), "New"))
			{
				NewLevel();
			}

			// save and load window button
			if(GUI.Button(new Rect(120, 10, 100, 30), "Save / Load"))
			{
				// Opening or closing the save/load window always hides the lights manager first.
				trafficLightsGuiManager.Hide();

				saveLoadWindowActive = !saveLoadWindowActive;

				// open save/load window
				if(saveLoadWindowActive)
				{
					// Centred with integer division: on 1920x1080 the window sits at (660, 445)
					// with size 600x190.
					saveLoadWindowRect = new Rect((Screen.width - 600) / 2, (Screen.height - 190) / 2, 600, 190);

					if(saveLoadWindowDirectory == string.Empty)
					{
						saveLoadWindowDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
					}
				}
			}

			// traffic lights manager button
			if(GUI.Button(new Rect(300, 10, 200, 30), "Traffic Lights Manager"))
			{
				// Acts as a toggle; showing the manager clears the graph selection first.
				if(trafficLightsGuiManager.Visible)
				{
					trafficLightsGuiManager.Hide();
				}
				else
				{
					graphEditor.SelectObject(null);
					trafficLightsGuiManager.Show();
				}
			}
			
			// cars info
			Rect carsInfoWindowRect = new Rect(520, 10, 300, 30);
			// GUI window ids must be distinct; 789 keeps this always-shown window apart from ids
			// 0, 1 and 2 used below.
			GUI.Window(789, carsInfoWindowRect, CarsInfoWindowHandler, string.Empty);
			
			// actual save / load window
			if(saveLoadWindowActive)
			{
				// Storing the returned rect keeps the position after the user drags the window.
				saveLoadWindowRect = GUI.ModalWindow(0, saveLoadWindowRect, SaveLoadWindowHandler, "Save / Load");
			}
			
			// actual error window
			if(errorWindowActive)
			{
				errorWindowRect = GUI.ModalWindow(1, errorWindowRect, ErrorWindowHandler, "Error");
			}
			
			// whether render object ids
			if(idLabelsVisible)
			{
				GUI.Window(2, labelTypesWindowRect, LabelTypesWindowHandler, "Labels");
			}
		}

		void CarsInfoWindowHandler(int windowId)
		{
			GUIStyle labelStyle = GUI.skin.GetStyle("Label");
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.normal.textColor = Color.white;

			// Counts are read from the simulator on every GUI pass, in both modes.
			string text = "Cars: " + trafficSimulator.NumberOfCars + " Pedestrians: " + trafficSimulator.pedestriansController.NumberOfPedestrians;

			GUI.Label(new Rect(0, 0, 300, 30), text, labelStyle);
		}

		void SaveLoadWindowHandler(int windowId)
		{
			GUIStyle labelStyle2 = GUI.skin.GetStyle("Label");
			labelStyle2.alignment = TextAnchor.MiddleCenter;
			labelStyle2.normal.textColor = Color.white;

			GUI.Label(new Rect(10, 40, 90, 30), "Directory:", labelStyle2);
			GUI.Label(new Rect(10, 80, 90, 30), "Filename:", labelStyle2);

			saveLoadWindowDirectory = GUI.TextField(new Rect(100, 40, 480, 30), saveLoadWindowDirectory);
			// The filename field is narrower to leave room for the fixed ".xml" label;
			// GenerateModelFilepath adds the extension when it is missing.
			saveLoadWindowFilename = GUI.TextField(new Rect(100, 80, 430, 30), saveLoadWindowFilename);
			GUI.Label(new Rect(520, 85, 75, 30), ".xml", labelStyle2);

			// save button
			if(GUI.Button(new Rect(100, 140, 100, 30), "Save"))
			{
				// Each action closes the window before running, so a failure can open the error
				// window without the save/load window still being modal.
				saveLoadWindowActive = false;
				SaveModel(GenerateModelFilepath(saveLoadWindowDirectory, saveLoadWindowFilename));
			}
			
			// load button
			if(GUI.Button(new Rect(210, 140, 100, 30), "Load"))
			{
				saveLoadWindowActive = false;
				LoadModel(GenerateModelFilepath(saveLoadWindowDirectory, saveLoadWindowFilename));
			}

			// merge button
			if(GUI.Button(new Rect(320, 140, 100, 30), "Merge"))
			{
				saveLoadWindowActive = false;
				MergeModel(GenerateModelFilepath(saveLoadWindowDirectory, saveLoadWindowFilename));
			}
			
			// close button
			if(GUI.Button(new Rect(480, 140, 100, 30), "Cancel"))
			{
				saveLoadWindowActive = false;
			}
			
			// Called last so the buttons and fields above receive clicks before the whole window
			// becomes a drag handle.
			GUI.DragWindow();
		}

		void ErrorWindowHandler(int windowId)
		{
			GUIStyle labelStyle2 = GUI.skin.GetStyle("Label");
			labelStyle2.alignment = TextAnchor.UpperCenter;
			labelStyle2.normal.textColor = Color.white;
			
			GUI.Label(new Rect(10, 50, 280, 30), errorWindowText, labelStyle2);

			// close button
			if(GUI.Button(new Rect(100, 100, 100, 30), "Close"))
			{
				errorWindowActive = false;
			}
			
			GUI.DragWindow();
		}

		void LabelTypesWindowHandler(int windowId)
		{
			GUIStyle toggleStyle = GUI.skin.GetStyle("Toggle");
			toggleStyle.normal.textColor = new Color(0.6f, 0.6f, 0.6f);
			toggleStyle.hover.textColor = Color.white;
			toggleStyle.active.textColor = Color.white;

			bool tmpNodes = GUI.Toggle(new Rect(10, 20, 60, 30), labelTypesNodesVisible, "Nodes");
			bool tmpEdges = GUI.Toggle(new Rect(70, 20, 60, 30), labelTypesEdgesVisible, "Edges");
			bool tmpTriggers = GUI.Toggle(new Rect(130, 20, 70, 30), labelTypesTriggersVisible, "Triggers");
			bool tmpLights = GUI.Toggle(new Rect(200, 20, 60, 30), labelTypesLightsControllersVisible, "Lights");
			bool tmpPoints = GUI.Toggle(new Rect(260, 20, 60, 30), labelTypesMissionPointsVisible, "Points");

			// DisplayObjectIds is called only when a toggle actually changed, not on every GUI
			// pass.
			bool change = false;
			if(tmpNodes != labelTypesNodesVisible || 
			   tmpEdges != labelTypesEdgesVisible || 
			   tmpTriggers != labelTypesTriggersVisible || 
			   tmpLights != labelTypesLightsControllersVisible ||
			   tmpPoints != labelTypesMissionPointsVisible)
			{
				change = true;
			}

			labelTypesNodesVisible = tmpNodes;
			labelTypesEdgesVisible = tmpEdges;
			labelTypesTriggersVisible = tmpTriggers;
			labelTypesLightsControllersVisible = tmpLights;
			labelTypesMissionPointsVisible = tmpPoints;

			if(change)
			{
				graphEditor.DisplayObjectIds(labelTypesNodesVisible, labelTypesEdgesVisible, labelTypesTriggersVisible, labelTypesLightsControllersVisible, labelTypesMissionPointsVisible);
			}
		}
		
		string GenerateModelFilepath(string directory, string filename)
		{
			// Inserts a separator only when the directory lacks one. Example on Windows: "C:\maps"
			// + "city" gives "C:\maps\city.xml", and "C:\maps\" + "city.xml" gives the same path.
			string filepath = directory;
			if(directory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
			{
				filepath += filename;
			}
			else
			{
				filepath += System.IO.Path.DirectorySeparatorChar.ToString() + filename;
			}
			
			if(!filename.EndsWith(".xml"))
			{
				filepath += ".xml";
			}
			
			return filepath;
		}
		
		void Awake()
		{
			// The model must exist before StartSimulator is called below. The GUI editors must sit
			// on this GameObject, and a GameObject named "Simulator" must exist in the scene.
			trafficModel = new Model();

			graphEditor = GetComponent<GraphEditor>();

			trafficGraphTriggerGuiEditor = GetComponent<TrafficGraphTriggerGuiEditor>();
			trafficGraphEdgeGuiEditor = GetComponent<TrafficGraphEdgeGuiEditor>();
			trafficLightsGuiEditor = GetComponent<TrafficLightsGuiEditor>();
			trafficLightsControllerGuiEditor = GetComponent<TrafficGraphLightsControllerGuiEditor>();
			trafficGraphMissionPointGuiEditor = GetComponent<TrafficGraphMissionPointGuiEditor>();
			trafficLightsGuiManager = GetComponent<TrafficLightsGuiManager>();
			
			trafficSimulator = GameObject.Find("Simulator").GetComponent<Simulator>();
			trafficSimulatorLoader = GameObject.Find("Simulator").GetComponent<SimulatorLoader>();
			trafficSimulator.StartSimulator(trafficModel);

			// Zero vertices keeps the preview hidden until an edge drawing starts.
			lineRenderer.SetWidth(0.05f, 0.05f);
			lineRenderer.SetVertexCount(0);
		}
		
		void Update()
		{
			if(Game.Console.Console.visible)
			{
				return;
			}

			// Input is ignored while the console is open or when a CoreController exists and is
			// not in Editor mode.
			if(Game.Core.CoreController.Instance != null && Game.Core.CoreController.Instance.CoreMode != Game.Core.CoreMode.Editor)
			{
				return;
			}
			
			// Mouse input runs before rendering, so an edge started this frame is previewed in the
			// same frame.
			ProcessMouseInput();

			RenderDrawnEdge();

			ProcessKeyboardInput();
		}
		
		void RenderDrawnEdge()
		{
			if(drawingEdge)
			{
				if(drawingBezier)
				{
					Color color = new Color(0.612f, 0.396f, 0.137f, 1);
					
					lineRenderer.SetColors(color, color);
				}
				else
				{
					Color color = new Color(0.612f, 0.396f, 0.137f, 1);
					
					lineRenderer.SetColors(color, color);
				}
				
				Vector3 groundIntersection;
				// The preview runs from the start node to the cursor's ground point, raised 0.1 on
				// y. It disappears while the cursor is off the ground.
				if(MouseIntersectsGround(out groundIntersection))
				{
					lineRenderer.SetVertexCount(2);
					lineRenderer.SetPosition(0, drawnEdgeStartNode.transform.position);
					lineRenderer.SetPosition(1, groundIntersection + new Vector3(0, 0.1f, 0));
				}
				else
				{
					lineRenderer.SetVertexCount(0);
				}
			}
			else
			{
				lineRenderer.SetVertexCount(0);
			}
		}

		void ProcessKeyboardInput()
		{
			// cancel
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape first cancels an edge in progress. Only when no edge is being drawn does
				// it clear the selection, the lights editor and the lights manager.
				if(drawingEdge)
				{
					drawnEdgeStartNode.Highlighted = false;
					drawnEdgeStartNode = null;
					
					drawingEdge = false;
				}
				else
				{
					graphEditor.SelectObject(null);
					trafficLightsGuiEditor.ResetTrafficLights();
					trafficLightsGuiManager.Hide();
				}
			}

			// add object
			if(mode == TrafficEditorMode.Edit)
			{
				// node
				Vector3 groundIntersection;
				// Each placement key needs the cursor over Ground or Baseground, and places the
				// object at the hit point; several keys pressed in one frame each add an object.
				if(Input.GetKeyDown(KeyCode.N) && MouseIntersectsGround(out groundIntersection))
				{
					graphEditor.AddNode(groundIntersection);
				}

				// trigger
				if(Input.GetKeyDown(KeyCode.T) && MouseIntersectsGround(out groundIntersection))
				{
					graphEditor.AddTrigger(groundIntersection);
				}

				// mission point
				if(Input.GetKeyDown(KeyCode.P) && MouseIntersectsGround(out groundIntersection))
				{
					graphEditor.AddMissionPoint(groundIntersection);
				}

				// lights
				if(Input.GetKeyDown(KeyCode.L) && MouseIntersectsGround(out groundIntersection))
				{
					graphEditor.AddLightsController(groundIntersection);
				}

				// occlusion center
				if(Input.GetKeyDown(KeyCode.O) && MouseIntersectsGround(out groundIntersection))
				{
					graphEditor.AddOcclusionCenter(groundIntersection);
				}
			
				// delete
				if(Input.GetKeyDown(KeyCode.Delete) && graphEditor.selectedObject != null)
				{
				
					// The as-casts sort the selection by type. Each matching branch removes the
					// object and clears the selection; only the occlusion-center and mission-point
					// branches leave the lights manager open.
					TrafficGraphNode node = graphEditor.selectedObject as TrafficGraphNode;
					TrafficGraphEdge edge = graphEditor.selectedObject as TrafficGraphEdge;
					TrafficGraphTrigger trigger = graphEditor.selectedObject as TrafficGraphTrigger;
					TrafficGraphLightsController lights = graphEditor.selectedObject as TrafficGraphLightsController;
					TrafficGraphOcclusionCenter occlusionCenter = graphEditor.selectedObject as TrafficGraphOcclusionCenter;
					TrafficGraphMissionPoint missionPoint = graphEditor.selectedObject as TrafficGraphMissionPoint;
					
					if(node != null)
					{
						trafficLightsGuiManager.Hide();
						graphEditor.RemoveNode(node);
						graphEditor.SelectObject(null);
					}
				
					if(edge != null)
					{
						trafficLightsGuiManager.Hide();
						graphEditor.RemoveEdge(edge);
						graphEditor.SelectObject(null);
					}
				
					if(trigger != null)
					{
						trafficLightsGuiManager.Hide();
						graphEditor.RemoveTrigger(trigger);
						graphEditor.SelectObject(null);
					}
					
					if(lights != null)
					{
						trafficLightsGuiManager.Hide();
						graphEditor.RemoveLightsController(lights);
						graphEditor.SelectObject(null);
					}

					if(occlusionCenter != null)
					{
						// RemoveOcclusionCenter takes no argument, unlike the other removals.
						graphEditor.RemoveOcclusionCenter();
						graphEditor.SelectObject(null);
					}

					if(missionPoint != null)
					{
						graphEditor.RemoveMissionPoint(missionPoint);
						graphEditor.SelectObject(null);
					}
				}
			}

			// display object ids
			if(Input.GetKeyDown(KeyCode.F5))
			{
				// F5 works in both modes. Turning labels on reapplies the per-type choices from
				// the label window.
				idLabelsVisible = !idLabelsVisible;
				
				if(idLabelsVisible)
				{
					graphEditor.DisplayObjectIds(labelTypesNodesVisible, labelTypesEdgesVisible, labelTypesTriggersVisible, labelTypesLightsControllersVisible, labelTypesMissionPointsVisible);
				}
				else
				{
					graphEditor.HideObjectIds();
				}
			}
		}
		
		void ProcessMouseInput()
		{
			// left mouse button
			RaycastHit hit;
			// Graph selection happens only in edit mode. If the hit collider lacks a
			// TrafficObject, the component is looked up on its parent.
			if(Input.GetMouseButtonDown(0) && MouseNearestIntersection(out hit))
			{
				// selectable object
				if(mode == TrafficEditorMode.Edit && hit.transform.gameObject.tag == "SelectableTrafficGraphObject")
				{
					TrafficObject trafficObject = hit.transform.gameObject.GetComponent<TrafficObject>();
					if(trafficObject == null)
					{
						trafficObject = hit.transform.parent.gameObject.GetComponent<TrafficObject>();
					}
					
					graphEditor.SelectObject(trafficObject);
				}

				// traffic light
				TrafficLights trafficLights = hit.collider.transform.gameObject.GetComponent<TrafficLights>();
				if(trafficLights != null)
				{
					trafficLightsGuiManager.Hide();
					graphEditor.SelectObject(null);

					trafficLightsGuiEditor.SetTrafficLights(trafficLights);
				}
			}
			
			if(mode == TrafficEditorMode.Edit)
			{
				// right mouse button
				RaycastHit hit2;
				// A right press on a node starts an edge; the return skips the release check below
				// for this frame.
				if(Input.GetMouseButtonDown(1) && MouseNearestIntersection(out hit2))
				{
					// if holding selectable traffic graph node
					if(hit2.transform.gameObject.tag == "SelectableTrafficGraphObject")
					{
						TrafficGraphNode node = hit2.transform.gameObject.GetComponent<TrafficGraphNode>();
						if(node != null)
						{
							drawingBezier = Input.GetKey(KeyCode.LeftShift);
							
							node.Highlighted = true;
							drawnEdgeStartNode = node;
							drawingEdge = true;
							
							return;
						}
					}
				}
				
				// On release, a ground hit creates a new end node at the hit point plus an edge to
				// it. A different node gets an edge straight to it. Releasing on the start node or
				// on nothing adds no edge, and the drawing state is reset in every case.
				if(Input.GetMouseButtonUp(1) && drawingEdge)
				{
					RaycastHit hit3;
					if(MouseNearestIntersection(out hit3))
					{
						if(hit3.transform.gameObject.layer == LayerMask.NameToLayer("Ground") || hit3.transform.gameObject.layer == LayerMask.NameToLayer("Baseground"))
						{
							TrafficGraphNode endNode = graphEditor.AddNode(hit3.point);
							graphEditor.AddEdge(drawnEdgeStartNode, endNode, drawingBezier);
						}
						
						if(hit3.transform.gameObject.tag == "SelectableTrafficGraphObject")
						{
							TrafficGraphNode endNode = hit3.transform.gameObject.GetComponent<TrafficGraphNode>();
							
							// Comparing with the start node keeps a node from being joined to
							// itself.
							if(endNode != null && endNode != drawnEdgeStartNode)
							{
								endNode.Highlighted = false;
								graphEditor.AddEdge(drawnEdgeStartNode, endNode, drawingBezier);
							}
						}
					}
					
					drawnEdgeStartNode.Highlighted = false;
					drawnEdgeStartNode = null;
					
					drawingEdge = false;
				}
			}
		}
		
		void SaveModel(string filepath)
		{
			IModelSaver saver = new XMLModelSaver();
			
			// A failed save leaves the model untouched and only shows the error window.
			if(!saver.SaveModel(trafficModel, filepath))
			{
				DisplayError("Can't save file.");
			}
		}
		
		void LoadModel(string filepath)
		{
			IModelLoader loader = new XMLModelLoader();
			
			Model model = loader.LoadModel(filepath);
			
			// A null result means the load failed; the current model is replaced only when a model
			// was read.
			if(model != null)
			{
				ReplaceTrafficModel(model);
			}
			else
			{
				DisplayError("Can't load file.");
			}
		}

		void MergeModel(string filepath)
		{
			IModelLoader loader = new XMLModelLoader();

			Model model = loader.LoadModel(filepath);

			if(model != null)
			{
				// Unlike LoadModel, the loaded model is handed to graphEditor.MergeModel and the
				// current trafficModel stays in use.
				MergeTrafficModel(model);
			}
			else
			{
				DisplayError("Can't load file.");
			}
		}
		
		void DisplayError(string errorText)
		{
			// Centred 300x150; on 1920x1080 this gives (810, 465).
			errorWindowRect = new Rect((Screen.width - 300) / 2, (Screen.height - 150) / 2, 300, 150);
			errorWindowText = errorText;

			// The window is activated 0.1 s later by method name through Invoke, so it appears on
			// a later frame.
			Invoke("ActivateErrorWindow", 0.1f);
		}

		void ActivateErrorWindow()
		{
			errorWindowActive = true;
		}

		void ReplaceTrafficModel(Model newModel)
		{
			// The loader is released and the simulator stopped before graph objects are removed.
			// The new model is assigned before RebuildFromModel, which takes no argument, and only
			// then does the simulator restart on it.
			trafficSimulatorLoader.Release();
			trafficSimulator.StopSimulator();
			
			graphEditor.RemoveAllObjects();
			trafficModel = newModel;
			graphEditor.RebuildFromModel();

			trafficSimulator.StartSimulator(trafficModel);
		}
		
		void MergeTrafficModel(Model modelToMerge)
		{
			// Uses the same stop and restart pattern as ReplaceTrafficModel, but existing graph
			// objects are kept and the simulator restarts on the unchanged trafficModel reference.
			trafficSimulatorLoader.Release();
			trafficSimulator.StopSimulator();
			
			graphEditor.MergeModel(modelToMerge);
			
			trafficSimulator.StartSimulator(trafficModel);
		}
	}
}

/*
 * Holds the scene-wide controller that switches the simulator, traffic editor, gameplay and
 * console objects between modes. On request it loads level, pedestrian-area and mission assets,
 * and it relays core events to registered GameObjects by message name. Assigning CoreMode
 * dispatches to one of the Activate methods; each one first tears down any running situations
 * controller, then sets the cursor type and toggles child objects. Awake publishes the component
 * in the static Instance, which the other Core classes use to reach it. Update also watches for a
 * typed key sequence that switches on Version.IsDevel.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

using Game.Situations;
using Game.TrafficSimulator;
using Game.TrafficEditor;

namespace Game.Core {
	public class CoreController : MonoBehaviour {
		
		#region singleton
		
		public static CoreController Instance;
		
		#endregion
		
		
		#region modes
		
		[HideInInspector]
		CoreMode coreMode;
		
		/// <summary>
		/// The setter acts only when the mode changes; calling an Activate method directly runs it
		/// again even for the current mode.
		/// </summary>
		public CoreMode CoreMode {
			get { return coreMode; }
			set {
				if (coreMode != value) {
					switch (value) {
						case CoreMode.Editor				: ActivateEditor (); break;
						case CoreMode.Gameplay				: ActivateGameplay (); break;
						case CoreMode.GameplayWithEditor	: ActivateGameplayWithEditor (); break;
						case CoreMode.SimulatorOnly			: ActivateSimulatorOnly (); break;		
						case CoreMode.Situations			: ActivateSituations (); break;
					}
				}
			}
		}
		
		public void ActivateSituations () {
			ReleaseSituations ();
			coreMode = CoreMode.Situations;
			CursorController.Type = CursorType.Visible;
			// Situations mode starts with gameplay released and a cleared editor level, and builds
			// a fresh situations controller as its last step.
			gameplay.Release ();
			editor.NewLevel ();
			gameplay.gameObject.SetActive (true);
			editor.gameObject.SetActive (false);
			console.gameObject.SetActive (true);
			simulator.gameObject.SetActive (true);
			StartSituations ();
		}

		public void ActivateSimulatorOnly () {
			ReleaseSituations ();
			coreMode = CoreMode.SimulatorOnly;
			CursorController.Type = CursorType.Hidden;
			gameplay.Release ();
			editor.NewLevel ();
			AudioController.Listener = editorCamera.transform;
			gameplay.gameObject.SetActive (false);
			editor.gameObject.SetActive (false);
			console.gameObject.SetActive (true);
			simulator.gameObject.SetActive (true);
		}

		public void ActivateGameplay () {
			ReleaseSituations ();
			coreMode = CoreMode.Gameplay;
			CursorController.Type = CursorType.AutoHide;
			// Unlike Editor, SimulatorOnly and Situations, the two gameplay modes neither release
			// gameplay nor clear the level, and they leave the audio listener as it is.
			// gameplay.Init runs last, after its object is active.
			editor.gameObject.SetActive (false);
			gameplay.gameObject.SetActive (true);
			console.gameObject.SetActive (true);
			simulator.gameObject.SetActive (true);
			gameplay.Init ();
		}
		
		public void ActivateGameplayWithEditor () {
			ReleaseSituations ();
			coreMode = CoreMode.GameplayWithEditor;
			CursorController.Type = CursorType.AutoHide;
			editor.gameObject.SetActive (true);
			editorCamera.gameObject.SetActive (false);
			gameplay.gameObject.SetActive (true);
			console.gameObject.SetActive (true);
			simulator.gameObject.SetActive (true);
			gameplay.Init ();
		}

		public void ActivateEditor () {
			ReleaseSituations ();
			coreMode = CoreMode.Editor;
			CursorController.Type = CursorType.Visible;
			gameplay.Release ();
			AudioController.Listener = editorCamera.transform;
			gameplay.gameObject.SetActive (false);
			editor.gameObject.SetActive (true);
			editorCamera.gameObject.SetActive (true);
			console.gameObject.SetActive (true);
			simulator.gameObject.SetActive (true);
		}
		
		#endregion


		#region inicializace

		[Header("Prefabs")]
		public Game.Situations.SituationsController situationsControllerPrefab;
		public Game.TrafficSimulator.CarConfigurator carConfiguratorPrefab;
							
		[Header("Loaders")]
		public Simulator simulator;
		public Game.TrafficEditor.TrafficEditor editor;
		public Gameplay gameplay;
		public Game.Console.Console console;

		[Header("Credits")]
		public Game.Cameras.GameCameraControl editorCamera;
		public DaytimeController daytimeController;

		SituationsController situationsController;

		/// <summary>
		/// Loads from the Resources path Config/&lt;name&gt;, so "Level" becomes "Config/Level". On
		/// failure it also calls editor.NewLevel, which LoadAreas and LoadMissions do not do when
		/// their loads fail.
		/// </summary>
		public bool LoadLevel (string levelAsset) {
			Game.TrafficSimulator.SimulatorLoader levelLoader = simulator.gameObject.GetComponent<Game.TrafficSimulator.SimulatorLoader> ();
			if (levelLoader.LoadFromTextAsset ("Config/" + levelAsset) == false) {
				Debug.LogError ("Chyba nacitani levelu: " + levelAsset);
				editor.NewLevel ();
				return false;
			}
			return true;
		}

		public void SetCarsProfile (string carsProfile) {
			simulator.CarsProfile = new SimulatorCarsProfile (carsProfile);
		}
		
		public bool LoadAreas (string areasAsset) {
			if (simulator.pedestriansController.pedestrianAreasController.LoadFromTextAsset ("Config/" + areasAsset) == false) {
				Debug.LogError ("Chyba nacitani oblasti chodcu: " + areasAsset);
				return false;
			}
			return true;
		}
		
		public void AddPedestrians (int pedestrians) {
			// The value is assigned to PedestriansCount, not added to it.
			simulator.pedestriansController.PedestriansCount = pedestrians;
		}
		
		public bool LoadMissions (string missionsAsset) {
			if (gameplay.missionController.LoadMissionsFromTextAsset ("Config/" + missionsAsset) == false) {
				Debug.LogError ("Chyba nacitani misi: " + missionsAsset);
				return false;
			}
			return true;
		}

		public void OpenCarConfigurator() {
			Game.TrafficSimulator.PlayerCar playerCar = gameplay.carController.PlayerCar;
			// Nothing is created while gameplay has no player car.
			if (playerCar != null) {
				Game.TrafficSimulator.CarConfigurator carConfigurator = Instantiate (carConfiguratorPrefab) as Game.TrafficSimulator.CarConfigurator;
				carConfigurator.Init (gameplay.carController.PlayerCar);
			}
		}
		
		#endregion
		
		#region eventListeners
		
		/// <summary>
		/// Created on the first AddEventListener call, which is why the remove and dispatch methods
		/// check for null.
		/// </summary>
		List<GameObject> eventListeners;
		
		public void AddEventListener (GameObject go) {
			if (eventListeners == null) {
				eventListeners = new List<GameObject> (); // lazy
			}
			// There is no duplicate check: a GameObject added twice receives each event twice, and
			// one RemoveEventListener call removes only one of those entries.
			eventListeners.Add (go);
		}
		
		public void RemoveEventListener (GameObject go) {
			if (eventListeners != null) {
				eventListeners.Remove(go);
			}
		}
		
		/// <summary>
		/// Each listener gets a SendMessage named after the enum member, so a CoreEvent member X
		/// calls a method X on every MonoBehaviour of that GameObject. DontRequireReceiver skips
		/// objects that lack the method without an error.
		/// </summary>
		public void DispatchEvent (CoreEvent coreEvent, object data) {
			if (eventListeners != null) {
				for (int i = 0; i < eventListeners.Count; i++) {
					eventListeners [i].SendMessage (coreEvent.ToString (), data, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		public void DispatchEvent (CoreEvent coreEvent) {
			if (eventListeners != null) {
				for (int i = 0; i < eventListeners.Count; i++) {
					eventListeners [i].SendMessage (coreEvent.ToString (), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		#endregion

		#region hotkeys 

		/// <summary>
		/// Index of the next expected key in the sequence checked by ProcessGameMasterCheet, paired
		/// with the seconds elapsed since the last correct key.
		/// </summary>
		int gameMasterCheet = 0;
		float gameMasterCounter = 0;

		public bool renderDevelGui = true;

		void ProcessKeyboardInput () {
			if (Version.IsDevel) {
				if (Input.GetKeyDown (KeyCode.H)) {
					renderDevelGui = !renderDevelGui;
				}
			}
			ProcessGameMasterCheet ();
		}

		/// <summary>
		/// Each correct key advances the step and restarts the timer, while a wrong key does
		/// nothing; Update drops back to step 0 after a second without progress. After the fifteen
		/// keys of steps 0 to 14, an R at step 15 sets Version.IsDevel. The step is not advanced
		/// there, so it later times out to 0 as well.
		/// </summary>
		void ProcessGameMasterCheet () {
			// IMATEGAMEMASTER
			switch (gameMasterCheet) {
			case 0: if (Input.GetKeyDown (KeyCode.I)) { gameMasterCheet++; gameMasterCounter = 0; } break;
			case 1: if (Input.GetKeyDown (KeyCode.A)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 2: if (Input.GetKeyDown (KeyCode.M)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 3: if (Input.GetKeyDown (KeyCode.T)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 4: if (Input.GetKeyDown (KeyCode.H)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 5: if (Input.GetKeyDown (KeyCode.E)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 6: if (Input.GetKeyDown (KeyCode.G)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 7: if (Input.GetKeyDown (KeyCode.A)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 8: if (Input.GetKeyDown (KeyCode.M)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 9: if (Input.GetKeyDown (KeyCode.E)) {	gameMasterCheet++; gameMasterCounter = 0; } break;
			case 10: if (Input.GetKeyDown (KeyCode.M)) { gameMasterCheet++; gameMasterCounter = 0; } break;
			case 11: if (Input.GetKeyDown (KeyCode.A)) { gameMasterCheet++; gameMasterCounter = 0; } break;
			case 12: if (Input.GetKeyDown (KeyCode.S)) { gameMasterCheet++; gameMasterCounter = 0; } break;
			case 13: if (Input.GetKeyDown (KeyCode.T)) { gameMasterCheet++; gameMasterCounter = 0; } break;
			case 14: if (Input.GetKeyDown (KeyCode.E)) { gameMasterCheet++; gameMasterCounter = 0; } break;
			case 15: if (Input.GetKeyDown (KeyCode.R)) { Version.IsDevel = true; } break;
			}
		}

		#endregion
		
		#region init
		
		void Awake () {
			Instance = this;
			// Start uses the DaytimeController reference assigned in the Inspector. The lookup by
			// name 0.1 s later replaces it only when an object called DaytimeController exists.
			Invoke ("InitializeDaytimeController", 0.1f);
		}
		
		void Start () {
			// Goes through the setter, so SimulatorOnly is activated only if coreMode does not
			// already hold that value.
			CoreMode = CoreMode.SimulatorOnly;
			daytimeController.AppplyDaytimeSchemeBySettings ();
		}
		
		void Update () {
			ProcessKeyboardInput ();
			// Times out a partly typed key sequence: after a full second without the next correct
			// key it starts over at step 0.
			if (gameMasterCheet > 0) {
				gameMasterCounter += Time.deltaTime;
				if (gameMasterCounter >= 1) {
					gameMasterCheet = 0;
				}
			}
		}

		void InitializeDaytimeController () {
			GameObject daytimeControllerGo = GameObject.Find ("DaytimeController");
			if (daytimeControllerGo != null) {
				daytimeController = daytimeControllerGo.GetComponent<DaytimeController> ();
			}
		}
		
		void ReleaseSituations () {
			if (situationsController != null) {
				// Release runs before the object is destroyed, and clearing the field makes later
				// calls no-ops, so each Activate method and StartSituations can call this
				// unconditionally.
				situationsController.Release ();
				Destroy (situationsController.gameObject);
				situationsController = null;
			}
		}
		
		void StartSituations () {
			ReleaseSituations ();
			situationsController = Instantiate (situationsControllerPrefab) as SituationsController;
			// worldPositionStays is false, so the prefab's local position, rotation and scale are
			// kept relative to this controller.
			situationsController.transform.SetParent (transform, false);
			situationsController.name = "SituationsController";
			situationsController.Init ();
		}
		
		#endregion
		
	}
}

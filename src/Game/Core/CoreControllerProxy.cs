/*
 * Boots a scene into a chosen mode. Static preset fields, written by a PresetAs method before the
 * scene starts, can replace the values set on this component in the Inspector. Start then applies
 * render settings, creates the core controller and feeds it level, pedestrian-area, mission and
 * car-profile assets. These steps are spread over delayed Invoke calls: assets load 0.01 s after
 * Start, the initial mode is set 0.25 s after that, and at 0.5 s the screen fades in and this
 * object destroys itself.
 */
using System;
using UnityEngine;

using Game.TrafficSimulator;

namespace Game.Core {
	public class CoreControllerProxy : MonoBehaviour {		
		
		// "presety" na start aplikace
		# region initial mode presets
		
		public static string Preset = string.Empty; 
		
		/// <summary>
		/// These fields are static, so values written by a PresetAs method before a scene load
		/// survive into this component's Start. Within this class nothing sets UseOverrides back to
		/// false, so later starts keep using the last preset.
		/// </summary>
		public static bool UseOverrides = false;
		public static CoreMode OverrideInitialMode = CoreMode.Editor;
		public static string OverrideLevelFile = string.Empty;
		public static string OverrideAreasFile = string.Empty;
		public static string OverrideMissionsFile = string.Empty;
		public static string OverrideCarsProfile = string.Empty;
		public static string OverrideStaticCarsProfile = string.Empty;
		public static int OverridePedestriansCount = 0;
		public static bool MissionsEnabled = false;
		public static bool DangerousSituationsEnabled = false;
		public static bool TrafficViolationsEnabled = false;
		public static bool FinesEnabled = false;
		public static bool DisableFog = false;
		public static bool DisableSkyBox = false;
		public static bool DisableBuildings = false;
		public static bool DisableOcclusionCulling = false;
		
		/// <summary>
		/// The tutorial and matrix presets set identical values and differ only in the Preset name:
		/// gameplay mode with no level, areas, missions or profiles to load.
		/// </summary>
		public static void PresetAsTutorial () {
			Preset = "tutorial";
			UseOverrides = true;
			
			OverrideInitialMode 		= CoreMode.Gameplay;
			OverrideLevelFile 			= string.Empty;
			OverrideAreasFile 			= string.Empty;
			OverrideMissionsFile 		= string.Empty;
			OverrideCarsProfile 		= string.Empty;
			OverrideStaticCarsProfile 	= string.Empty;
			OverridePedestriansCount 	= 0;
			
			MissionsEnabled = false;
			DangerousSituationsEnabled = false;
			TrafficViolationsEnabled = false;
			FinesEnabled = false;
			DisableFog = false;
			DisableSkyBox = false;
			DisableBuildings = false;
			DisableOcclusionCulling = false;
		}
		
		public static void PresetAsMatrix () {
			Preset = "matrix";
			UseOverrides = true;
			
			OverrideInitialMode 		= CoreMode.Gameplay;
			OverrideLevelFile 			= string.Empty;
			OverrideAreasFile 			= string.Empty;
			OverrideMissionsFile 		= string.Empty;
			OverrideCarsProfile 		= string.Empty;
			OverrideStaticCarsProfile 	= string.Empty;
			OverridePedestriansCount 	= 0;
			
			MissionsEnabled = false;
			DangerousSituationsEnabled = false;
			TrafficViolationsEnabled = false;
			FinesEnabled = false;
			DisableFog = false;
			DisableSkyBox = false;
			DisableBuildings = false;
			DisableOcclusionCulling = false;
		}
		
		public static void PresetAsGameplay () {
			Preset = "gameplay";
			UseOverrides = true;
			
			// The gameplay and free ride presets both load the Level and Areas assets with sixty
			// pedestrians. Only gameplay loads missions and turns on missions, dangerous
			// situations and fines.
			OverrideInitialMode 		= CoreMode.Gameplay;
			OverrideLevelFile 			= "Level";		
			OverrideAreasFile 			= "Areas";		
			OverrideMissionsFile 		= "Missions";		
			OverrideCarsProfile 		= "0:20,1:10";	
			OverrideStaticCarsProfile 	= "0:20,1:10";	
			OverridePedestriansCount = 60;		
			
			MissionsEnabled = true;
			DangerousSituationsEnabled = true;
			TrafficViolationsEnabled = true;
			FinesEnabled = true;
			DisableFog = false;
			DisableSkyBox = false;
			DisableBuildings = false;
			DisableOcclusionCulling = false;
		}
		
		public static void PresetAsFreeRide () {
			Preset = "freeride";
			UseOverrides = true;
			
			OverrideInitialMode 		= CoreMode.Gameplay;
			OverrideLevelFile 			= "Level";		
			OverrideAreasFile 			= "Areas";		
			OverrideMissionsFile 		= string.Empty;		
			OverrideCarsProfile 		= "0:20,1:10";	
			OverrideStaticCarsProfile 	= "0:20,1:10";	
			OverridePedestriansCount = 60;		
			
			MissionsEnabled = false;
			DangerousSituationsEnabled = false;
			TrafficViolationsEnabled = true;
			FinesEnabled = false;
			DisableFog = false;
			DisableSkyBox = false;
			DisableBuildings = false;
			DisableOcclusionCulling = false;
		}
		
		public static void PresetAsEditor () {
			Preset = "editor";
			UseOverrides = true;
			
			OverrideInitialMode 		= CoreMode.Editor;
			OverrideLevelFile 			= string.Empty;
			OverrideAreasFile 			= string.Empty;
			OverrideMissionsFile 		= string.Empty;
			OverrideCarsProfile 		= string.Empty;
			OverrideStaticCarsProfile 	= string.Empty;
			OverridePedestriansCount 	= 0;
			
			MissionsEnabled = false;
			DangerousSituationsEnabled = true;
			TrafficViolationsEnabled = true;
			FinesEnabled = false;
			// The plain editor preset turns off fog, skybox, buildings and occlusion culling.
			// PresetAsEditorWithBuildings keeps all of these except fog, under the same Preset
			// name.
			DisableFog = true;
			DisableSkyBox = true;
			DisableBuildings = true;
			DisableOcclusionCulling = true;
		}
		
		public static void PresetAsEditorWithBuildings () {
			Preset = "editor";
			UseOverrides = true;
			
			OverrideInitialMode 		= CoreMode.Editor;
			OverrideLevelFile 			= string.Empty;
			OverrideAreasFile 			= string.Empty;
			OverrideMissionsFile 		= string.Empty;
			OverrideCarsProfile 		= string.Empty;
			OverrideStaticCarsProfile 	= string.Empty;
			OverridePedestriansCount 	= 0;
			
			MissionsEnabled = false;
			DangerousSituationsEnabled = true;
			TrafficViolationsEnabled = true;
			FinesEnabled = false;
			DisableFog = true;
			DisableSkyBox = false;
			DisableBuildings = false;
			DisableOcclusionCulling = false;
		}
		
		public static void PresetAsSituations (DangerousSituationType situationType) {
			Preset = "situations";
			// The requested situation type is stored statically on SituationsController before the
			// mode switch creates one.
			Game.Situations.SituationsController.RequestedSituationType = situationType;
			UseOverrides = true;
			
			// No level file is loaded; ActivateSituations starts from a new editor level, while
			// the areas with sixty pedestrians and the static cars profile still apply.
			OverrideInitialMode 		= CoreMode.Situations;
			OverrideLevelFile 			= string.Empty;
			OverrideAreasFile 			= "Areas";
			OverrideMissionsFile 		= string.Empty;
			OverrideCarsProfile 		= string.Empty;	
			OverrideStaticCarsProfile 	= "0:20,1:10";	
			OverridePedestriansCount 	= 60;		
			
			MissionsEnabled = false;
			DangerousSituationsEnabled = false;
			TrafficViolationsEnabled = false;
			FinesEnabled = false;
			DisableFog = false;
			DisableSkyBox = false;
			DisableBuildings = false;
			DisableOcclusionCulling = false;
		}
		
		#endregion
		
		#region inicializace
		
		public CoreController coreControllerPrefab;
		
		/// <summary>
		/// Inspector values used when no preset was applied. When UseOverrides is set,
		/// InitOverrides replaces all of them except playerCar.
		/// </summary>
		public CoreMode initialMode;
		
		public string levelFile;
		public string areasFile;
		public string missionsFile;
		
		public string carsProfile;
		public string staticCarsProfile;
		
		/// <summary>
		/// A non-empty name here replaces the user's selected car type when picking the player car
		/// prefab.
		/// </summary>
		public string playerCar;
		public int pedestriansCount;
		
		public GameObject buildings;
		public Transform playerCarPosition;
		public PlayerCarPrefabs playerCarPrefabs;
		
		void Awake () {
			// The cursor stays hidden during the boot sequence; the later mode activation sets it
			// again.
			CursorController.Type = CursorType.Hidden;
		}
		
		void Start () {
			AudioController.StopMusic ();
			Game.Fun.CubeParticle.Reset ();
			AICar.CrashToCubeParticles = false;
			// InitOverrides must run before InitCoreController, whose delayed step reads the
			// fields it sets.
			InitSettings ();
			InitOverrides ();
			InitAmbientSounds ();
			InitCoreController ();
		}
		
		void InitSettings () {
			
			// fog
			if (DisableFog == true) {
				// DisableFog turns fog off regardless of Settings.Fog.
				RenderSettings.fog = false;
			} else {
				RenderSettings.fog = Settings.Fog;
			}
			
			// shadows
			if (Settings.Shadows == false) {
				// FindObjectsOfType returns only active objects, so lights on inactive objects
				// keep their shadows.
				Light[] lights = (Light[])FindObjectsOfType (typeof(Light));
				for (int i = 0; i < lights.Length; i ++) {
					lights [i].shadows = LightShadows.None;
				}
			}
			
			// skidmarks
			if (Settings.Skidmarks == false) {
				GameObject skidmarks = GameObject.Find ("Skidmarks");
				if (skidmarks != null) {
					Destroy (skidmarks);
				}
			}

			// skybox
			if (DisableSkyBox == true) {
				RenderSettings.skybox = null;
			}
			
			// buildings
			if (DisableBuildings == true) {
				if (buildings != null) buildings.SetActive (false);
			}
			
		}
		
		void InitOverrides () {
			
			if (UseOverrides == true) {
				// rewrite in-app cached settings by overrides
				initialMode = OverrideInitialMode;
				levelFile = OverrideLevelFile;
				areasFile = OverrideAreasFile;
				missionsFile = OverrideMissionsFile;
				carsProfile = OverrideCarsProfile;
				staticCarsProfile = OverrideStaticCarsProfile;
				pedestriansCount = OverridePedestriansCount;
			}
			
		}	
		
		void InitAmbientSounds () {
			AudioController.InitAmbient ();
		}
		
		void InitCoreController () {
			CoreController coreController = Instantiate (coreControllerPrefab) as CoreController;
			coreController.gameObject.name = "CoreController";
			Invoke ("ActivateCoreControllerAndRemoveSelf", 0.01f);
		}
		
		/// <summary>
		/// The static cars profile is set even when empty, and the player car is placed next. The
		/// mode switch at 0.25 s is scheduled before the 0.5 s self-destruction, since pending
		/// Invoke calls on a destroyed component never run.
		/// </summary>
		void ActivateCoreControllerAndRemoveSelf () {
			// load level
			if (string.IsNullOrEmpty (levelFile) == false) {
				// The cars profile applies only if the level loaded, and pedestrians only if the
				// areas loaded and the count is non-zero. A failed load skips just its own part.
				if (CoreController.Instance.LoadLevel (levelFile) == true) {
					// level loaded, set car profile
					if (string.IsNullOrEmpty (carsProfile) == false) {
						CoreController.Instance.SetCarsProfile (carsProfile);
					}
				}
			}			

			// load areas
			if (string.IsNullOrEmpty (areasFile) == false) {
				if (CoreController.Instance.LoadAreas (areasFile) == true) {
					// areas loaded, add pedestrians
					if (pedestriansCount != 0) {
						CoreController.Instance.AddPedestrians (pedestriansCount);
					}
				}
			}

			// load missions
			if (string.IsNullOrEmpty (missionsFile) == false) {
				if (CoreController.Instance.LoadMissions (missionsFile) == true) {
					// missions loaded
				}
			}

			// set static cars profile
			CoreController.Instance.simulator.staticCarsController.Profile = staticCarsProfile;
			
			// add playerCar
			InitPlayerCar ();
			
			// delayed set initial mode
			Invoke ("SetInitialMode", 0.25f);
			
			// fade in a selfdestroy
			Invoke ("FadeInAndDestroySelf", 0.5f);
		}
		
		void SetInitialMode () {
			// Goes through the CoreMode setter, so a mode equal to the current one is not
			// reactivated.
			CoreController.Instance.CoreMode = initialMode;
		}
		
		void InitPlayerCar () {
			PlayerCar playerCarPrefab = GetPlayerCarPrefab ();
			if (playerCarPrefab != null) {
				PlayerCar playerCarInstance = Instantiate (playerCarPrefab, Vector3.zero, Quaternion.identity) as PlayerCar;
				// The car is instantiated at the origin and parented with worldPositionStays
				// false, so it takes the playerCarPosition anchor's pose. Renaming drops the
				// "(Clone)" suffix that Unity adds.
				playerCarInstance.transform.SetParent (playerCarPosition, false);
				playerCarInstance.name = playerCarPrefab.name;
				
				CarVisualModel cvm = playerCarInstance.GetComponentInChildren<CarVisualModel> ();
				if (cvm != null) {
					// Body colour and simulation settings come from the user's selected car, even
					// when playerCar picked a different prefab.
					cvm.bodyColor = User.UserManager.Instance.UserProfile.SelectedCar.BodyColor;
				}
				
				CarType playerCarType = User.UserManager.Instance.UserProfile.SelectedCar.CarType;
				CarSimulationConfig playerCarConfig = CarsConfig.GetCarConfig (playerCarType).SimulationConfig;
				playerCarConfig.ApplyToPlayerCar(playerCarInstance);
				
				CoreController.Instance.gameplay.preferredPlayerCar = playerCarInstance; 
			}
		}
		
		/// <summary>
		/// Matches prefabs by object name against the car type's enum name; a selected type T looks
		/// for a prefab named "T". With no match, the first prefab in the list is returned.
		/// </summary>
		PlayerCar GetPlayerCarPrefab () {
			string playerCarName = User.UserManager.Instance.UserProfile.SelectedCar.CarType.ToString (); 
			if (string.IsNullOrEmpty (playerCar) == false) {
				 playerCarName = playerCar;
			}
			for (int i = 0; i < playerCarPrefabs.playerCarPrefabs.Length; i ++) {
				if (playerCarPrefabs.playerCarPrefabs [i].name == playerCarName) {
					return playerCarPrefabs.playerCarPrefabs [i];
				}
			}
			return playerCarPrefabs.playerCarPrefabs [0];
		}

		void FadeInAndDestroySelf () {
			Fading fading = GameObject.FindObjectOfType<Fading> ();
			if (fading != null) {
				fading.FadeIn (2f);
			}
			// The object is destroyed whether or not a Fading component was found.
			Destroy (gameObject);
		}
		
		#endregion
		
	}
}

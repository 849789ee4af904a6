using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Game.TrafficSimulator {

	/// <summary>
	/// Steps through the source controller's frames in a loop, applying each frame's code to the
	/// lights it names and waiting that frame's delay.
	/// </summary>
	public class LightsController : MonoBehaviour {

		// controller from traffic data - contains path of xml document, etc.
		private Traffic.LightsController sourceLightsController;

		// save lights controller, to access level lights for future use
		private Simulator simulator;

		// generated level lights
		private Dictionary<int, TrafficLights> levelLights;


		// current frame index
		private int index;


		private bool running;

		private List<TrafficLights> controlledLights;

		// Time to start next frame
		private float countdown;

		private bool pause;


		// Defaultni instanciator
		public LightsController () {
		}


		public Simulator Simulator {
			get {
				return simulator;
			}
			set {
				simulator = value;
			}
		}


		// Zda-li je automat spusten
		public bool Running {

			get {
				return running;
			}

			set {

				if (value != running) {

					if (value) {
						StartController ();
					} else {
						StopController ();
					}

				}

			}

		}

		public bool Pause {

			get {
				return pause;
			}

			set {

				// Nelze nastavit pause, kdyz neni spusten automat nebo kdyz se stav nemeni
				if (running == false || value == pause) {
					return;
				}

				pause = value;

				if (value) {
					// Pausing cancels the pending switch; resuming reschedules it with the time
					// left, as counted down in Update.
					CancelInvoke ("SwitchFrame");
				} else {
					Invoke ("SwitchFrame", countdown);
				}
				
			}

		}


		// vraci cas, ktery zbyva do dalsiho switchFrame, neni-li pause, jinak cas, ktery bude prodleva vypadat
		public float Countdown {
			get {
				return countdown;
			}
		}

		public int CurrentFrameIndex {
			get {
				return index;
			}
		}

		// vraci vsechny semafory, ktere automat ridi
		public List<TrafficLights> ControlledLights {
			get {
				return controlledLights;
			}
		}



		public Traffic.LightsController SourceLightsController {

			get {
				return sourceLightsController;
			}

			set {
				sourceLightsController = value;
			}

		}


		// Interface metody

		// Metoda spoustejici automat
		public void StartController () {
			
			// prvni metoda zastavi controller - obnovi data
			StopController ();

			controlledLights = FindAllControlledTrafficLights ();
			
			// With no frames the controller stays stopped.
			if (sourceLightsController.Frames.Count > 0) {

				running = true;
				
				// Index -1 makes the first SwitchFrame apply frame 0.
				index = -1;
				SwitchFrame ();
			}
		}



		// Metoda zastavujici automat
		public void StopController () {

			index = -1;
			
			running = false;

			pause = false;

			CancelInvoke ("SwitchFrame");

			// nastaveni vsech semaforu do "off"
			if (controlledLights != null) {

				for (int i = 0; i < controlledLights.Count; i ++) {
					controlledLights [i].State = TrafficLightsState.TurnedOff;
				}

			}


		}
		

		void Update () {

			// parovaci cyklus
			if (running && !pause) {

				// Countdown only tracks the remaining time so resume can use it; the actual switch
				// is driven by Invoke.
				countdown = countdown - Time.deltaTime;

				// opravu hodnotu, cinim to jiz zde, aby dal na debug vypisoval, kdyz hledame chybu
				if (countdown < 0) {
					countdown = 0;
				}

			}

		}


		// Metoda prepneho automat na dalsi frame
		private void SwitchFrame () {

			index = index + 1;

			if (index == sourceLightsController.Frames.Count) {
				index = 0;
			}

			ApplyCode (sourceLightsController.Frames [index].Code);

			countdown = sourceLightsController.Frames [index].Delay;

			// Each frame schedules the next one, forming the loop until stopped or paused.
			Invoke ("SwitchFrame", sourceLightsController.Frames [index].Delay);
		}

		
		
		// Metoda nalezne vsechny dostupne semafory do pole, bereme pole vsech framu, a z nich vyuzijeme jen kod, ktery je rozdelen na dane casti
		// kiz pak metoda aply code pouziva
		// Tedy kvuli spravne metode apply code prvek id se vyuzivat, kdyz nezname ID
		private List<TrafficLights> FindAllControlledTrafficLights () {
			
			List<TrafficLights> allTrafficLights = new List<TrafficLights> ();

			for (int i = 0; i < sourceLightsController.Frames.Count; i ++) {
			
				// Frame code has the form id=state;id=state; parts without exactly one id and one
				// state are skipped, and a non-numeric id throws.
				string[] idPairs = sourceLightsController.Frames[i].Code.Split (new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
				
				for (int j = 0; j < idPairs.Length; j ++) {
					
					string[] idState = idPairs[j].Split (new char[] {'='}, StringSplitOptions.RemoveEmptyEntries);
					
					if (idState.Length == 2) {
						
						int id = int.Parse (idState[0]);
						
						// zjistim GO z trafficLight, kvuli cennosti nasledujiciho kodu
						TrafficLights trafficLightsScript = this.GetTrafficLights (id);
						
						if (trafficLightsScript != null) {
							// A light named in several frames is added once per mention.
							allTrafficLights.Add (trafficLightsScript);
						}
						
					}
				}
				
			}

			return allTrafficLights;
		}

		// aplikuje kod framu na jednotlive semafory podle jejich ID
		private void ApplyCode (string frameCode) {

			string[] idPairs = frameCode.Split (new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < idPairs.Length; i ++) {
				
				string[] idState = idPairs[i].Split (new char[] {'='}, StringSplitOptions.RemoveEmptyEntries);
				
				if (idState.Length == 2) {

					int id = int.Parse (idState[0]);
					
					string code = idState[1];

					ApplyCodeToTrafficLights (id, code);
				}
				
			}
			
		}


		private void ApplyCodeToTrafficLights (int trafficLightsId, string code) {

			TrafficLights trafficLightsScript = this.GetTrafficLights (trafficLightsId);

			if (trafficLightsScript != null) {

				switch (code) {
				
				case "green":
					trafficLightsScript.GoGreen ();
					break;
					
				case "red":
					trafficLightsScript.GoRed ();
					break;
					
				case "off":
					trafficLightsScript.TurnOff ();
					break;
					
				case "flash":
					trafficLightsScript.FlashOrange ();
					break;
				}

			} else {
				// Unknown state words are silently ignored, while unknown IDs are logged.
				Debug.LogWarning ("Nelze nalezt semafor s ID: " + trafficLightsId);
			}	
		}


		// Metoda nalzene na scene semafor s danym ID
		private TrafficLights GetTrafficLights (int id) {

			// The scene lookup runs once on first use; lights added to the scene later are not
			// found.
			if (levelLights == null) {
				// inicializace - nalezeni vsech semaforu
				InitLevelLights ();
			}
			
			if (levelLights.ContainsKey (id)) {
				return levelLights [id];
			}

			return null;
		}
		
		
		// Metoda, ktera inicializuje slovnik levelLights, na jehoz zaklade pak dokazu najit Trafficlights podle jeho ID (atribut "id" ve scriptu TrafficLights)
		// Nalezeni se vkladaji do vlastnost LightsController.levelLights a postupne tedy do slovniku
		private void InitLevelLights () {
			
			// vytvoreni noveho slovniku levelLights
			levelLights = new Dictionary<int, TrafficLights> ();
			
			
			// inicializace levelLights - vyhledani vsech semaforu a jejich vlozeni do slovniku
			TrafficLights[] allTrafficLights = FindObjectsOfType(typeof(TrafficLights)) as TrafficLights[];
			
			if (allTrafficLights != null) {
				for (int i = 0; i < allTrafficLights.Length; i++) {
					// With duplicate IDs, only the first light returned by the scene search is
					// controlled.
					if (!levelLights.ContainsKey (allTrafficLights [i].id)) {
						levelLights.Add (allTrafficLights [i].id, allTrafficLights [i]);
					}
				}
			}
			
		}

	}

}

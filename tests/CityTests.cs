// The game scenes reached by their presets, the traffic, the walkers, the
// developer console, daytime and render settings, and sound, driven through the player's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Core;
using Game.TrafficSimulator;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each fact starts its own game through Play.Start, and most start more than one; FreeRide and
	/// Menu are the shared ways in, by preset or by the menu's buttons.
	/// </summary>
	public class CityTests : GameTest
	{
		// Free ride in the city, as the menu's free ride reaches it once a car is chosen.
		static void FreeRide()
		{
			// The Bootloader has preloaded the walkers' areas.
			Play.Start(scene: "city-v-03", setup: () => { CoreControllerProxy.PresetAsFreeRide(); PedestrianAreasController.PreloadFromTextAsset("Config/Areas"); });
			// Callers read the traffic and the walkers right after this, so these two seconds of
			// play come before any count is checked.
			Play.Do("wait 2");
		}

		/// <summary>
		/// Opens a menu group, then clicks a button inside the MenuPanel; for example
		/// Menu("DevelButton", "Devel/Matrix") clicks Canvas/DevelButton, waits 1.5 s, clicks
		/// Canvas/MenuPanel/Devel/Matrix and gives the scene 6 s to load.
		/// </summary>
		static void Menu(string group, string button)
		{
			Play.Do("click Canvas/" + group, "wait 1.5", "click Canvas/MenuPanel/" + button, "wait 6");
		}

		[Fact]
		public void EachPresetReachesItsSceneLoadedAndFadedIn()
		{
			// Without a scene or preset the game starts at its first scene, and the menu needs the
			// 5 s wait before its buttons are clicked.
			Play.Start();
			Play.Do("wait 5");
			Menu("DevelButton", "Devel/Matrix");
			Assert.Equal("Matrix", Engine.LoadedScene);
			Assert.Equal(CoreMode.Gameplay, CoreController.Instance.CoreMode);
			// The Matrix preset runs with an empty road graph, unlike the gameplay preset below,
			// which has 68 edges.
			Assert.Empty(Sim.TrafficModel.Graph.Edges);
			Assert.Equal("SkodaOctaviaCombi", Player.name);
			// Cars.xml's configuration of the car: MaxSpeedForward 190 km/h, CarWeight 1400 kg.
			Assert.Equal(190f, Player.GetComponent<EVP.VehicleController>().maxSpeedForward);
			Assert.Equal(1400f, Player.GetComponent<Rigidbody>().mass);
			// Assert.False on a GameObject goes through UnityEngine.Object's bool conversion,
			// which is false both when Find returns null and when the object has been destroyed.
			Assert.False(GameObject.Find("Fading/Background"), "the scene has faded in");
			Assert.Null(GameObject.Find("Loader"));
			Play.Shows("PositionLabel/Text: -220 x 138");

			// Going back through the main menu checks that the same menu path works a second time
			// in one run.
			Play.Do("console main menu", "wait 5");
			Menu("DevelButton", "Devel/Editor");
			Assert.Equal("city-v-03", Engine.LoadedScene);
			Assert.Equal(CoreMode.Editor, CoreController.Instance.CoreMode);
			Assert.False(RenderSettings.fog);
			// GameObject.Find returns only active objects, so this holds whether the buildings are
			// deactivated or removed.
			Assert.False(GameObject.Find("Buildings"), "the editor hides the buildings");
			Play.Shows("Toolbar \"Edit | Simulate\"");

			// Restarting with the preset skips the menu and reaches the gameplay scene directly.
			Play.Start(scene: "city-v-03", setup: () => CoreControllerProxy.PresetAsGameplay());
			Play.Do("wait 3");
			Assert.Equal(68, Sim.TrafficModel.Graph.Edges.Count);
			Assert.Equal(30, Sim.NumberOfCars);
			Assert.Equal(60, Sim.pedestriansController.NumberOfPedestrians);
			// One StaticCarModel per AI car: the count matches the 30 cars of the simulator.
			Assert.Equal(30, UnityEngine.Object.FindObjectsOfType<StaticCarModel>().Length);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<MissionCheckpoint>());
			// Assert.Same checks the very object, not an equal one.
			Assert.Same(Player, CoreController.Instance.gameplay.preferredPlayerCar);
			Assert.True(Player.EngineOn);

			Play.Start(scene: "Tutorial", setup: () => CoreControllerProxy.PresetAsTutorial());
			Play.Do("wait 4");
			Play.Shows("TutorialPanel/Welcome/Text: VITEJTE V AUTOSKOLE");
			// The tutorial preset starts with the tachometer turned off.
			Assert.False(CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled);
		}

		[Fact]
		public void AICarsDriveTheGraphStopAtRedGoAtGreenQueueGiveWayAndObeyTriggers()
		{
			FreeRide();
			// The player's car parked off the road by the crossroads with lights, where the culling keeps the traffic.
			Play.Do("console warp to; position -90,0,100; rotation 0", "wait 1");
			// Sorted by id so that lights[id - 1] below reads the light with that id; for example
			// approach edge 19 maps to light 2, which is lights[1].
			TrafficLights[] lights = UnityEngine.Object.FindObjectsOfType<TrafficLights>().OrderBy(l => l.id).ToArray();
			// Keys are approach edge ids, values the ids of the lights that govern them.
			Dictionary<int, int> approachLight = new Dictionary<int, int> { { 23, 1 }, { 19, 2 }, { 20, 3 }, { 16, 4 } };
			HashSet<int> edges = new HashSet<int>();
			HashSet<TrafficLightsState> cycle = new HashSet<TrafficLightsState>();
			HashSet<AICar> waitedAtRed = new HashSet<AICar>(), wentOnGreen = new HashSet<AICar>(), slowBeforeTrigger = new HashSet<AICar>();
			// Each flag is ORed over every car and every sample, so one occurrence at any time
			// during the loop is enough to pass.
			bool queued = false, gaveWay = false, triggered = false, warped = false;
			Dictionary<AICar, Vector3> last = new Dictionary<AICar, Vector3>();
			// 100 samples of 0.5 s give 50 s of play.
			for (int s = 0; s < 100; s++)
			{
				Play.Do("wait 0.5");
				// Checked at every sample: culling may move cars but must never change their
				// count.
				Assert.Equal(30, Sim.NumberOfCars);
				// Only the lowest-id light is followed; its states over 50 s must cover the whole
				// cycle checked after the loop.
				cycle.Add(lights[0].State);
				foreach (AICar car in Sim.Cars)
				{
					Game.Traffic.AICarProxy proxy = car.AICarProxy;
					edges.Add(proxy.Edge.Id);
					Vector3 p = car.transform.position;
					// A jump of more than 30 m between two samples 0.5 s apart would mean 60 m/s
					// of driving, so it counts as a warp by the area culling.
					warped |= last.TryGetValue(car, out Vector3 before) && (p - before).magnitude > 30f;
					last[car] = p;
					// Only cars on one of the four approach edges and within 12 m of its end are
					// at the stop line.
					if (approachLight.TryGetValue(proxy.Edge.Id, out int id) && proxy.CurrentEdgeRemainingDistance < 12f)
					{
						// A car enters wentOnGreen only after it was first seen stopped at red, so
						// a car that never waited cannot pass the green check.
						if (lights[id - 1].State == TrafficLightsState.Red && proxy.Speed < 0.1f)
							waitedAtRed.Add(car);
						else if (waitedAtRed.Contains(car) && lights[id - 1].State == TrafficLightsState.Green && proxy.Speed > 1f)
							wentOnGreen.Add(car);
					}
					// A car stopped right behind another stopped car on its lane.
					queued |= proxy.Speed < 0.1f && Sim.Cars.Any(o => o != car && o.AICarProxy.Edge == proxy.Edge
						&& o.AICarProxy.CurrentEdgeRemainingDistance < proxy.CurrentEdgeRemainingDistance
						&& proxy.CurrentEdgeRemainingDistance - o.AICarProxy.CurrentEdgeRemainingDistance < 12f);
					// A car holding at the end of its lane for cars on a road of higher priority.
					gaveWay |= proxy.Speed < 0.1f && proxy.CurrentEdgeRemainingDistance < 8f && proxy.Path != null && proxy.Path.Count > 0
						&& proxy.Path[0].BlockedByPriorityCars && !proxy.Path[0].BlockedByTrafficLights;
					// Skolni north (edge 20) is a 30 km/h school zone until the trigger at z 120 lifts it to 50.
					if (proxy.Edge.Id == 20 && p.z < 118f && car.carMovement.maxSpeed < 8.4f)
						slowBeforeTrigger.Add(car);
					// The thresholds leave a 4 m band around the trigger at z 120 (before z 118,
					// after z 122), so a sample taken on the trigger itself counts for neither
					// side.
					triggered |= proxy.Edge.Id == 20 && p.z > 122f && slowBeforeTrigger.Contains(car) && car.carMovement.maxSpeed > 13.8f;
				}
			}
			// Counts distinct edge ids, so more than 25 means the cars spread over the graph
			// rather than circling a few edges.
			Assert.True(edges.Count > 25, "cars drove " + edges.Count + " edges");
			// Superset lets the cycle hold further states, but all four listed ones must have been
			// seen.
			Assert.Superset(new HashSet<TrafficLightsState> { TrafficLightsState.Green, TrafficLightsState.Orange, TrafficLightsState.Red, TrafficLightsState.OrangeRed }, cycle);
			// wentOnGreen can only be filled after waitedAtRed, so this one check covers both.
			Assert.NotEmpty(wentOnGreen);
			Assert.True(queued, "a car waits behind another");
			Assert.True(gaveWay, "a car gives way");
			Assert.True(warped, "area culling moved a far car");
			Assert.True(triggered, "the school-zone trigger lifted a car's speed limit");
		}

		/// <summary>
		/// Later checks index this array against an earlier snapshot, so they rely on the
		/// controller keeping its order between calls.
		/// </summary>
		static Pedestrian[] Walkers()
		{
			return Sim.pedestriansController.Pedestrians.ToArray();
		}

		/// <summary>
		/// Positions are read from the model container, not from the walker's own transform.
		/// </summary>
		static Vector3 At(Pedestrian walker)
		{
			return walker.modelContainer.transform.position;
		}

		[Fact]
		public void WalkersFillTheirAreasWanderRunToAnAccidentAndFollowThePlayer()
		{
			FreeRide();
			Assert.Equal(60, Walkers().Length);
			// Precision 2 compares the heights rounded to two decimal places.
			Assert.All(Walkers(), w => Assert.Equal(0.25f, At(w).y, 2));
			Vector3[] before = Walkers().Select(At).ToArray();
			Play.Do("wait 3");
			// More than 30 of the 60 walkers must have moved over 1 m in the 3 s, matched by index
			// against before.
			Assert.True(Walkers().Where((w, i) => (At(w) - before[i]).magnitude > 1f).Count() > 30, "walkers wander");
			string[] animations = Walkers().Select(w => w.model.GetComponent<Animator>().runtimeAnimatorController.name).Distinct().ToArray();
			Assert.Contains("DefaultFemalePedestrianAnimation", animations);
			Assert.Contains("DefaultMalePedestrianAnimation", animations);

			// Generated points join an area only along the pavement: area 0 stays on the west pavement of Zapadni.
			int preloadedPoints = PedestrianAreasController.PreloadedPedestrianAreas.Sum(a => a.Points.Count);
			Play.Do("console add area points; count 100", "wait 2");
			Assert.True(Sim.pedestriansController.pedestrianAreasController.PedestrianAreas.Count > 8);
			// Every point of area 0 lies in a 3 m band of x, from -339.5 to -336.5.
			Assert.All(Sim.pedestriansController.pedestrianAreasController.PedestrianAreas[0].Points, p => Assert.InRange(p.x, -339.5f, -336.5f));
			// The preloaded areas that the next game starts from stay as loaded.
			Assert.Equal(8, PedestrianAreasController.PreloadedPedestrianAreas.Count);
			// The total point count is compared, so a point added to any preloaded area would fail
			// here.
			Assert.Equal(preloadedPoints, PedestrianAreasController.PreloadedPedestrianAreas.Sum(a => a.Points.Count));

			// Parked against the traffic on Hlavni: the next car stops in front of the player's car, which then
			// drives into it; the walkers near the accident run to it.
			Play.Do("console warp to; position -150,0,138.25; rotation 270");
			// Waits up to 80 × 0.5 s = 40 s for an AI car to come within 8 m of the player's car.
			for (int i = 0; i < 80 && !Sim.Cars.Any(c => (c.transform.position - Player.transform.position).magnitude < 8f); i++)
				Play.Do("wait 0.5");
			// Up to 30 short holds of the Vertical input, stopping as soon as any car reports
			// Crashed.
			for (int i = 0; i < 30 && !Sim.Cars.Any(c => c.Crashed); i++)
				Play.Do("hold Vertical 1 0.1");
			// Fails here if the loop above ran out of holds without a crash.
			Assert.Contains(Sim.Cars, c => c.Crashed);
			Vector3 accident = Player.transform.position;
			Play.Do("wait 0.2");
			// Of the running walkers within 30 m, the farthest is taken; First would throw if none
			// were running.
			Pedestrian runner = Walkers().Where(w => (At(w) - accident).magnitude < 30f && w.model.GetComponent<Animator>().GetBool("Run"))
				.OrderBy(w => (At(w) - accident).magnitude).Last();
			// Time to close the gap to 10 m at the agent's speed; for example 25 m away at speed 5
			// gives 3 s, waited as 3.3 s with the margin.
			float seconds = ((At(runner) - accident).magnitude - 10f) / runner.navigationAgent.GetComponent<UnityEngine.AI.NavMeshAgent>().speed;
			// Formatted with the invariant culture so the wait command always gets a decimal
			// point.
			Play.Do("wait " + (seconds + 0.3f).ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.True((At(runner) - accident).magnitude < 10.5f, "the walker runs to the accident");

			// Far from every walker, they are culled back around the player.
			Vector3 far = new Vector3(100f, 0f, 152f);
			// Counted before the warp, so the check afterwards measures how many walkers the
			// culling brought near the new position.
			int near = Walkers().Count(w => (At(w) - far).magnitude < 150f);
			Play.Do("console warp to; position 100,0,152; rotation 90", "wait 10");
			int after = Walkers().Count(w => (At(w) - far).magnitude < 150f);
			Assert.True(after > near + 20, near + " walkers near the player before, " + after + " after");
		}

		[Fact]
		public void EveryConsoleCommandAnswers()
		{
			FreeRide();
			// The folder the file commands below write to and read from, as the paths checked
			// later show.
			string desktop = Desktop();
			Play.Do("console help", "console help set", "console help show");
			Play.Shows("    warp to; position x,y,z; rotation value");
			Play.Shows("    set; lightsquality [low/medium/high]");
			Play.Shows("    show situations");

			Play.Do("console pause");
			// Pausing freezes every car as well as stopping the simulation.
			Assert.True(Sim.Pause);
			Assert.All(Sim.Cars, c => Assert.True(c.Frozen));
			Play.Do("console resume", "console freeze cars");
			Assert.False(Sim.Pause);
			// After resume, "freeze cars" keeps the cars frozen while the simulation runs.
			Assert.All(Sim.Cars, c => Assert.True(c.Frozen));
			Play.Do("console unfreeze cars", "console remove cars", "console remove pedestrians", "wait 0.5");
			Assert.Equal(0, Sim.NumberOfCars);
			Assert.Equal(0, Sim.pedestriansController.NumberOfPedestrians);
			// Cars added while paused are kinematic again after the resume; cars back from the pool are not
			// left warp-locked for good.
			Play.Do("console pause", "console add cars; count 5", "console add cars; count x", "console add pedestrians; count 10",
				"console resume", "wait 1");
			Play.Shows("5 cars added");
			Play.Shows("'count' parametr has to be an integer value for 'add cars' function");
			// Only the first request adds cars; the one with count x is rejected with the message
			// above.
			Assert.Equal(5, Sim.NumberOfCars);
			Assert.All(Sim.Cars, c => Assert.True(c.GetComponent<Rigidbody>().isKinematic));
			Assert.Equal(10, Sim.pedestriansController.NumberOfPedestrians);
			// Growing to 12, shrinking to 2 and growing again takes cars back from the pool, which
			// the warp-lock check then covers.
			Play.Do("console set; carsprofile 0:12", "wait 1", "console set; carsprofile 0:2", "wait 1", "console set; carsprofile 0:12", "wait 1");
			Assert.Equal(12, Sim.NumberOfCars);
			// A warp-locked car passes only while an UnlockWarp invoke is still pending for it.
			Assert.DoesNotContain(Sim.Cars, c => c.WarpLocked && !c.IsInvoking("UnlockWarp"));

			// A failed load leaves an empty level that the game runs on.
			Assert.DoesNotContain("Exception", Play.Do("console load level; file nikde", "wait 0.5"));
			Assert.Empty(Sim.TrafficModel.Graph.Edges);
			Play.Do("console load level; asset Level", "console save level; file mesto", "console load level; file mesto",
				"console save areas; file chodniky", "console load areas; file chodniky",
				"console load missions; asset Missions", "console save heatmap; type areas; file chodci; scale 2",
				"console save heatmap; type traffic; file doprava", "console save heatmap; type nic");
			Play.Shows("level saved in");
			Play.Shows("level loaded in");
			// The error names the desktop path with .xml added to the file name given.
			Play.Shows("error loading file " + Path.Combine(desktop, "nikde.xml"));
			Play.Shows("areas saved in");
			Play.Shows("missions loaded in");
			Play.Shows("'type' parametr must be 'areas' or 'traffic]");
			Assert.Contains("<LineEdge>", File.ReadAllText(Path.Combine(desktop, "mesto.xml")));
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(desktop, "chodci.png")).Take(4).ToArray());
			Assert.True(File.Exists(Path.Combine(desktop, "doprava.png")));
			// Loading the Level asset after the failed load restores the full graph of 68 edges.
			Assert.Equal(68, Sim.TrafficModel.Graph.Edges.Count);

			Play.Do("console set; lightsquality low", "console set; quality 2", "console set; cars dynamic", "console set; terrain off",
				"console set; farclipping 321", "console set; renderers off; layer Buildings", "console minecraft",
				"console warp to; position -90,0,100; rotation 90", "console destroy; object Skidmarks", "console show situations");
			Play.Shows("car lights quality set to: low");
			// QualitySettings.names gives the name of level 2 as the running game defines it.
			Play.Shows("quality level set to: " + QualitySettings.names[2]);
			Play.Shows("Enjoy cubes :)");
			// "cars dynamic" leaves no car kinematic.
			Assert.All(Sim.Cars, c => Assert.False(c.Kinematic));
			Assert.Null(GameObject.Find("Terrain"));
			Assert.Null(GameObject.Find("Skidmarks"));
			Assert.Equal(321f, CoreController.Instance.gameplay.carController.carCamera.GetComponent<Camera>().farClipPlane);
			// Find still finds Buildings, so the object stays active and only its mesh renderers
			// are turned off.
			Assert.All(GameObject.Find("Buildings").GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
			// The warp puts the car exactly at the given position, with no offset or snapping.
			Assert.Equal(new Vector3(-90f, 0f, 100f), Player.transform.position);
			Assert.True(CoreController.Instance.gameplay.dangerousSituationsController.dangerousSituationsSetup.gameObject.activeSelf);

			Play.Do("console editor");
			Assert.Equal(CoreMode.Editor, CoreController.Instance.CoreMode);
			Play.Do("console gameplay");
			Assert.Equal(CoreMode.Gameplay, CoreController.Instance.CoreMode);
			// From the gameplay mode the console returns to the MainMenu scene.
			Play.Do("console main menu", "wait 5");
			Assert.Equal("MainMenu", Engine.LoadedScene);
		}

		[Fact]
		public void DaytimeSchemesAndGraphicsSettingsReachTheScene()
		{
			Play.Start();
			// The menu's graphics setup is changed before the game starts; the checks below show
			// it reaches the scene's sunlight.
			Play.Do("wait 5", "click Canvas/MenuPanel/TopLevel/Setup", "wait 1.5", "click Canvas/MenuPanel/Setup/Graphics", "wait 1.5",
				"click Canvas/LeftPanel/GraphicsSetup/Shadows", "mouse 594 230", "key Mouse0",
				"click Canvas/LeftPanel/GraphicsSetup/Back", "wait 1.5", "click Canvas/MenuPanel/Setup/Back", "wait 1.5");
			Menu("DevelButton", "Devel/Matrix");
			Light sun = UnityEngine.Object.FindObjectOfType<Sunlight>().GetComponent<Light>();
			Assert.Equal(LightShadows.None, sun.shadows);
			// The far clipping plane is 300 here, where the console sets 321 in the previous test.
			Assert.Equal(300f, CoreController.Instance.gameplay.carController.carCamera.GetComponent<Camera>().farClipPlane);
			Assert.Equal("Sky5X3", RenderSettings.skybox.name);

			Play.Do("console set; daytime 1");
			Assert.Equal("DawnDusk", RenderSettings.skybox.name);
			Assert.Equal("SunDawn", sun.flare.name);
			Assert.Equal(0.4f, sun.intensity);
			// HexToColor turns the hex string into the colour compared with the fog colour.
			Assert.Equal(Game.Utils.ColorUtils.HexToColor("9c835f"), RenderSettings.fogColor);
			Assert.True(RenderSettings.fog);
			Play.Do("console set; fog off");
			Assert.False(RenderSettings.fog);
			// Fog turned off stays off after the switch to daytime 2, even though daytime 1 had
			// turned it on.
			Play.Do("console set; daytime 2");
			Assert.Equal("Eerie", RenderSettings.skybox.name);
			Assert.Null(sun.flare);
			Assert.False(RenderSettings.fog);
			Assert.Equal(Game.Utils.ColorUtils.HexToColor("435960"), RenderSettings.ambientLight);
		}

		[Fact]
		public void SoundsPlayAndStopAsTheSettingsAllow()
		{
			FreeRide();
			AudioSource ambient = GameObject.Find("City/AmbientCity").GetComponent<AudioSource>();
			AudioController audio = AudioController.Instance;
			Assert.True(ambient.isPlaying);
			Assert.True(Player.carAudio.engineAudio.isPlaying);
			Assert.Contains(Sim.Cars, c => c.carSound.engineAudio.isPlaying);
			// The ticking of an indicator plays on the audio controller's fx source.
			Play.Do("key LeftIndicator", "wait 0.2");
			Assert.True(audio.fxSource.isPlaying, "the indicator ticks");
			// With the left indicator on, the right one turns them both off, and the ticking stops
			// within the 1.5 s.
			Play.Do("key RightIndicator", "wait 1.5");
			Assert.Equal(CarIndicatorsState.Off, Player.carLights.IndicatorsState);
			Assert.False(audio.fxSource.isPlaying);
			// Pausing stops the engine sound of the player's car and of every AI car.
			Play.Do("console pause", "wait 0.5");
			Assert.False(Player.carAudio.engineAudio.isPlaying);
			Assert.DoesNotContain(Sim.Cars, c => c.carSound.engineAudio.isPlaying);
			Play.Do("console resume", "wait 0.5");
			Assert.True(Player.carAudio.engineAudio.isPlaying);
			// The editor mode stops the city's ambient sound.
			Play.Do("console editor", "wait 0.5");
			Assert.False(ambient.isPlaying);

			// Sounds off in the menu's audio setup: the city is silent.
			Play.Start();
			Play.Do("wait 5", "click Canvas/MenuPanel/TopLevel/Setup", "wait 1.5", "click Canvas/MenuPanel/Setup/Audio", "wait 1.5",
				"click Canvas/LeftPanel/AudioSetup/Sounds", "click Canvas/LeftPanel/AudioSetup/Back", "wait 1.5",
				"click Canvas/MenuPanel/Setup/Back", "wait 1.5");
			// The music source is captured in the menu, so the check after the scene change reads
			// the same source.
			AudioSource music = AudioController.Instance.mainMusic;
			Assert.True(music.isPlaying, "the menu's music");
			Menu("DevelButton", "Devel/Matrix");
			// Twelve seconds give the music time to fade out after the scene loads.
			Play.Do("wait 12");
			Assert.False(music.isPlaying, "the music fades out in the game");
			Assert.False(GameObject.Find("City/AmbientCity").GetComponent<AudioSource>().isPlaying);
			Assert.False(Player.carAudio.engineAudio.isPlaying);
			// The indicator still switches on with sounds off; only its ticking stays silent.
			Play.Do("key LeftIndicator", "wait 0.2");
			Assert.Equal(CarIndicatorsState.Left, Player.carLights.IndicatorsState);
			Assert.False(AudioController.Instance.fxSource.isPlaying);
		}
	}
}

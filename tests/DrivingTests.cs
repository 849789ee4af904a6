// Driving and traffic violations, missions, and the pause menu, driven through the player's
// commands; then the rules they rest on: each speeding level, red light, stop sign, priority, leaving the road,
// fines against the score, the mission reward and the missions XML round trip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Game.Core;
using Game.TrafficSimulator;
using Game.User;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DrivingTests : GameTest, IClassFixture<ServerFixture>
	{
		const string Windows = "CoreController/Gameplay/GameplayGUI/StaticCanvas/";

		readonly ServerFixture server;

		public DrivingTests(ServerFixture server)
		{
			this.server = server;
		}

		static GameplayGUI Gui
		{
			get { return CoreController.Instance.gameplay.gameplayGUI; }
		}

		static MissionController Missions
		{
			get { return CoreController.Instance.gameplay.missionController; }
		}

		static UserProfile Profile
		{
			get { return UserManager.Instance.UserProfile; }
		}

		// The city as the menu leaves it: the preset chosen and, given an e-mail, a player registered on the server
		// with that much money on the account (the login done in setup, its answer arriving in the first frames).
		void City(Action preset, string email = null, int score = 0)
		{
			Play.Start(server.Port, "city-v-03", setup: () =>
			{
				preset();
				if (email != null)
					UserManager.Instance.RegisterUser(email, "heslo", (ok, error) =>
					{
						Profile.Score = score;
						UserManager.Instance.UpdateProfile();
					});
			});
			Play.Do("wait 2");
		}

		// Console lines, then the console closed again, so that the car's keys reach it.
		static void DevConsole(params string[] lines)
		{
			Play.Do(lines.Select(l => "console " + l).Append("key BackQuote").ToArray());
		}

		static void Warp(float x, float z, float rotation)
		{
			DevConsole(FormattableString.Invariant($"warp to; position {x},0,{z}; rotation {rotation}"));
		}

		static int Speed()
		{
			return int.Parse(Gui.tachometer.speedText.text);
		}

		// Full throttle until the speedometer reads at least the speed (km/h).
		static void SpeedUpTo(int kmh)
		{
			for (int i = 0; i < 300 && Speed() < kmh; i++)
				Play.Do("hold Vertical 1 0.05");
		}

		// Brakes, then the handbrake to a standstill (the pedal held on at walking pace would reverse).
		static void Stop()
		{
			for (int i = 0; i < 100 && Player.ComputedSpeed > 0.5f; i++)
				Play.Do("hold Vertical -1 0.1");
			Play.Do("hold Jump 0.5");
		}

		// Holds the speed (km/h) while the condition holds: throttle below it, coasting above.
		static void Cruise(int kmh, Func<bool> condition)
		{
			for (int i = 0; i < 600 && condition(); i++)
				Play.Do(Speed() < kmh ? "hold Vertical 1 0.05" : "wait 0.05");
		}

		// What the server stand-in keeps of the player's profile.
		string Uploaded(string email, string field)
		{
			XElement user = XDocument.Load(Path.Combine(server.Data, "users.xml")).Root.Elements("User")
				.First(u => (string)u.Element("Email") == email);
			return (string)user.Element("UserProfile").Element(field);
		}

		static MissionCheckpoint[] Checkpoints(MissionPointType type)
		{
			return UnityEngine.Object.FindObjectsOfType<MissionCheckpoint>().Where(c => c.MissionPoint.Type == type).ToArray();
		}

		// Onto the lane nearest the point (mission points lie on the centre lines), heading along it, metres before it.
		static void WarpBefore(Vector3 point, float metres)
		{
			Game.Traffic.Edge edge = Sim.TrafficModel.Graph.ClosestEdge(point, -1, false, out Vector3 at, out float along);
			Vector3 tangent = edge.LengthTangent(along).normalized;
			Vector3 from = at - tangent * metres;
			Warp(from.x, from.z, (Mathf.Atan2(tangent.x, tangent.z) * Mathf.Rad2Deg + 360f) % 360f);
		}

		// Drives slowly into the mission point's checkpoint and stops in it.
		static void DriveInto(Vector3 point)
		{
			WarpBefore(point, 12f);
			Cruise(15, () => Vector3.Distance(Player.transform.position, point) > 3f);
			Stop();
		}

		// Drives to the offered simple mission's start and accepts it.
		static MissionProgress AcceptOfferedMission()
		{
			DriveInto(Checkpoints(MissionPointType.SimpleMissionStart).Single().transform.position);
			Play.Do("click " + Windows + "MissionWindow/acceptButton", "wait 1");
			return Missions.MissionProgress;
		}

		[Fact]
		public void TheCarDrivesFromTheAxesAndItsViolationsAreShownFinedAndUploaded()
		{
			City(CoreControllerProxy.PresetAsGameplay, "ridic@example.com", 20000);
			DevConsole("set; carsprofile 0:0");
			TachometerIndicators indicators = Gui.tachometer.GetComponent<TachometerIndicators>();
			Play.Do("key L", "key LeftIndicator");
			Assert.Equal(CarLightsState.On, Player.carLights.LightsState);
			bool blinked = false;
			for (int i = 0; i < 10; i++)
			{
				Play.Do("wait 0.1");
				blinked |= indicators.leftIdicator.gameObject.activeSelf;
				Assert.False(indicators.rightIdicator.gameObject.activeSelf);
			}
			Assert.True(blinked, "the left indicator blinks on the tachometer");
			Play.Do("key RightIndicator");
			Assert.Equal(CarIndicatorsState.Off, Player.carLights.IndicatorsState);

			// Full throttle east along Hlavni (50 km/h): 70 km/h is the higher speeding, fined 500.
			float x = Player.transform.position.x;
			SpeedUpTo(71);
			Assert.True(Player.transform.position.x > x + 50f, "the car drove east");
			Play.Shows("Tachometer/speedText: 71");
			Play.Shows("ViolationsConsole/Message/messageText: Vyssi prekroceni rychlosti");
			Play.Shows("FineWindow/fineText: - 500,-");
			Assert.True(Gui.tachometer.GetComponent<HUDCircularHighlighter>().Active);
			Assert.Equal(19500, Profile.Score);
			Stop();
			Assert.Equal(0, Speed());
			Assert.Equal("19500", Uploaded("ridic@example.com", "Score"));
		}

		[Fact]
		public void AnOfferedMissionIsAcceptedAtItsStartDrivenToItsTargetAndPaid()
		{
			City(CoreControllerProxy.PresetAsGameplay, "kuryr@example.com", 1000);
			DevConsole("set; carsprofile 0:0");
			// Generated from AutoMissions: a simple mission from the post office on Vychodni to the one on Zapadni (654 m,
			// 7 x 750), and the complex one of Missions.xml, each marked on the minimap.
			MissionCheckpoint start = Checkpoints(MissionPointType.SimpleMissionStart).Single();
			Assert.Equal(new Vector3(267f, 0f, 220f), start.transform.position);
			Assert.Equal(new Vector3(-75f, 0f, -60f), Checkpoints(MissionPointType.ComplexMissionStart).Single().transform.position);
			Assert.Equal(2, Gui.minimap.mapContainer.childCount);
			DriveInto(start.transform.position);
			Play.Shows("MissionWindow/missionNameText: Rozvoz");
			Play.Shows("MissionWindow/missionDescriptionText: Odvez balik z posty ve Vychodni ulici na postu v Zapadni ulici.");
			Play.Shows("MissionWindow/rewardText: 5250,-");
			Assert.True(Sim.Pause);

			Play.Do("click " + Windows + "MissionWindow/acceptButton", "wait 1");
			Assert.False(Sim.Pause);
			MissionCheckpoint target = Assert.Single(UnityEngine.Object.FindObjectsOfType<MissionCheckpoint>());
			Assert.Equal(MissionPointType.MissionTarget, target.MissionPoint.Type);
			Assert.Equal(new Vector3(-333f, 0f, -40f), target.transform.position);
			Assert.Equal(1, Gui.minimap.mapContainer.childCount);
			DriveInto(target.transform.position);
			Play.Do("wait 1.5");
			Play.Shows("MissionCompletedWindow/Title: MISE SPLNENA");
			Play.Shows("MissionCompletedWindow/rewardText: 5250,-");
			Play.Shows("MissionCompletedWindow/accountText: 6250,-");

			Play.Do("click " + Windows + "MissionCompletedWindow/continueButton", "wait 1");
			Assert.False(Gui.missionCompletedWindow.gameObject.activeSelf);
			Assert.Null(Missions.MissionProgress);
			Assert.NotEmpty(Checkpoints(MissionPointType.SimpleMissionStart));
			Assert.Equal("6250", Uploaded("kuryr@example.com", "Score"));
			Assert.Equal("1", Uploaded("kuryr@example.com", "SimpleMissionsPlayed"));
		}

		[Fact]
		public void AnObjectNarrowsOnlyItsOwnMissionsStartAndTheTasksKeepTheirLocations()
		{
			// Parcels (object 1) leave only from the post office (location 3).
			Play.Start(setup: () =>
			{
				string file = Path.Combine(UnityEngine.Resources.Root, "Config", "AutoMissions.xml");
				File.WriteAllText(file, File.ReadAllText(file).Replace("text=\"balik\" weight=\"2\" from=\"\"", "text=\"balik\" weight=\"2\" from=\"3\""));
			});
			MissionGenerator generator = new MissionGenerator();
			List<string> descriptions = Enumerable.Range(0, 60).Select(i => generator.GenerateSimpleMission(new List<Vector3>()))
				.Where(m => m != null).Select(m => m.Description).ToList();
			Assert.All(descriptions.Where(d => d.Contains("balik")), d => Assert.Contains("z posty", d));
			Assert.Contains(descriptions, d => d.StartsWith("Odvez nakup z obchodu") || d.StartsWith("Odvez nakup ze skladu"));
			Assert.Equal(3, AutoMissions.MissionTasks[0].From.Count);
		}

		[Fact]
		public void CancelOpensTheMenuWithAccountMissionAndMapThatEndsTheMissionAndTheGame()
		{
			City(CoreControllerProxy.PresetAsGameplay, "hrac@example.com", 3000);
			DevConsole("set; carsprofile 0:0");
			AcceptOfferedMission();
			Play.Do("hold Vertical 1 2", "key Cancel");
			Play.Shows("MenuWindow/accountText: 3000,-");
			Play.Shows("MenuWindow/missionObjectives/missionNameText: Rozvoz");
			Play.Shows("MenuWindow/missionObjectives/locationText: v Zapadni ulici");
			Play.Shows("MenuWindow/missionObjectives/rewardText: 5250,-");
			Assert.True(Sim.Pause);
			Assert.False(Gui.TachometerEnabled);
			// The map's pointer is the car: world X/Z shifted by (-225.75, 299.80), scaled 0.7195 x 0.9.
			Vector3 car = Player.transform.position;
			Vector2 pointer = Gui.menuWindow.menuMap.pointer.anchoredPosition;
			Assert.Equal((car.x + 225.751587f) * 0.647557f, pointer.x, 1);
			Assert.Equal((car.z - 299.80222f) * 0.647557f, pointer.y, 1);
			// The map marks the mission's target.
			Assert.Single(Gui.menuWindow.menuMap.mapContainer.GetComponentsInChildren<RectTransform>(), p => p.name == "missionTargetPrefab");

			Play.Do("click " + Windows + "MenuWindow/cancelMissionButton", "wait 0.5");
			Assert.Null(Missions.MissionProgress);
			Assert.False(Gui.menuWindow.gameObject.activeSelf);
			Assert.False(Sim.Pause);
			Assert.Empty(Checkpoints(MissionPointType.MissionTarget));
			Assert.NotEmpty(Checkpoints(MissionPointType.SimpleMissionStart));

			// Escape opens it without a mission and closes it again; the menu's end of game goes back to the main menu.
			Play.Do("key Escape");
			Play.Shows("MenuWindow/generalObjectives/Text: JEZDETE PODLE PRAVIDEL A PLNTE MISE OZNACENE NA MAPE.");
			Assert.DoesNotContain("missionNameText", Play.Screen());
			Assert.DoesNotContain(Gui.menuWindow.menuMap.mapContainer.GetComponentsInChildren<RectTransform>(), p => p.name == "missionTargetPrefab");
			Assert.False(Gui.menuWindow.cancelMissionButton.gameObject.activeSelf);
			Play.Do("key Escape", "wait 0.5");
			Assert.False(Gui.menuWindow.gameObject.activeSelf);
			Assert.True(Gui.TachometerEnabled);
			Play.Do("key Escape", "click " + Windows + "MenuWindow/EndGame", "wait 6");
			Assert.Equal("MainMenu", Engine.LoadedScene);
		}

		[Fact]
		public void EachSpeedingLevelStartsAtItsOverspeed()
		{
			City(CoreControllerProxy.PresetAsFreeRide);
			DevConsole("set; carsprofile 0:0");
			// South on Skolni at 67 km/h, 17 over its 50: level 2; past the lights the school zone's 30 makes it 37
			// over, level 3.
			Warp(-76.75f, 250f, 180f);
			SpeedUpTo(68);
			Assert.Equal(2, Player.SpeedingLevel);
			Cruise(68, () => Player.transform.position.z > 125f);
			Assert.InRange(Speed(), 67, 69);
			Assert.Equal(3, Player.SpeedingLevel);
			Play.Shows("ViolationsConsole/Message/messageText: Vyssi prekroceni rychlosti");

			// East on Jizni (50 km/h) from a standstill: each level begins at its overspeed.
			Warp(-60f, -121.75f, 90f);
			Dictionary<int, int> levelAt = new Dictionary<int, int>();
			for (int i = 0; i < 400 && Speed() < 95; i++)
			{
				Play.Do("hold Vertical 1 0.1");
				if (!levelAt.ContainsKey(Player.SpeedingLevel))
					levelAt[Player.SpeedingLevel] = (int)Mathf.Floor(Player.ComputedSpeed * 3.6f);
			}
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, levelAt.Keys.OrderBy(k => k));
			Assert.InRange(levelAt[1], 51, 52);
			Assert.InRange(levelAt[2], 56, 57);
			Assert.InRange(levelAt[3], 70, 71);
			Assert.InRange(levelAt[4], 90, 91);
			Play.Shows("ViolationsConsole/Message/messageText: Vysoke prekroceni rychlosti");
		}

		// Steers right (keeping some speed) until the car heads north.
		static void TurnRightToNorth()
		{
			for (int i = 0; i < 60 && Player.transform.eulerAngles.y > 180f && Player.transform.eulerAngles.y < 355f; i++)
				Play.Do(Speed() < 15 ? "hold Vertical 1 0.05" : "wait 0", "hold Horizontal 1 0.05");
		}

		[Fact]
		public void RunningARedLightOrAStopSignIsShownButStoppingAtTheSignFirstIsNot()
		{
			City(CoreControllerProxy.PresetAsFreeRide);
			DevConsole("set; carsprofile 0:0");
			// East on Hlavni over the crossroads while its lights are red (the programme's first 20 s).
			TrafficLights light = UnityEngine.Object.FindObjectsOfType<TrafficLights>().First(l => l.id == 4);
			Warp(-150f, 138.25f, 90f);
			Cruise(45, () => Player.transform.position.x < -76f);
			Assert.Equal(TrafficLightsState.Red, light.State);
			Play.Shows("ViolationsConsole/Message/messageText: Jizda na cervenou");

			// West on Hlavni and right at the stop sign of Zapadni without stopping.
			Warp(-290f, 141.75f, 270f);
			Play.Do("key RightIndicator");
			Cruise(20, () => Player.frontAxlesCenter.position.x > -326.5f);
			TurnRightToNorth();
			Play.Shows("ViolationsConsole/Message/messageText: Nezastaveni na STOP");

			// The same, stopping at the line first.
			Play.Do("wait 3.5");
			Warp(-290f, 141.75f, 270f);
			Cruise(20, () => Player.frontAxlesCenter.position.x > -318f);
			Cruise(8, () => Player.frontAxlesCenter.position.x > -323.5f);
			Stop();
			Cruise(15, () => Player.frontAxlesCenter.position.x > -326.5f);
			TurnRightToNorth();
			Play.Do("wait 1");
			Assert.True(Player.transform.position.z > 150f, "the car turned into Zapadni");
			Assert.DoesNotContain("Nezastaveni na STOP", Play.Screen());
		}

		[Fact]
		public void CuttingInFrontOfACarWithPriorityIsShown()
		{
			City(CoreControllerProxy.PresetAsFreeRide);
			DevConsole("set; carsprofile 0:0");
			// Turning left from Hlavni into Vychodni, stopped across its southbound lane, while a car comes south.
			Warp(264.5f, 142.75f, 45f);
			Simulator simulator = Sim;
			AICar car = simulator.AddCar(0, simulator.TrafficModel.Graph.Edges.First(e => e.Id == 7), 50f, true);
			for (int i = 0; i < 150 && !Play.Screen().Contains("Nedani prednosti"); i++)
				Play.Do("wait 0.1");
			Play.Shows("ViolationsConsole/Message/messageText: Nedani prednosti v jizde");
			Assert.Contains(car, AICar.AICarsBreakingToPlayer);
		}

		static TrafficViolationType[] Logged(List<TrafficViolation> log, params TrafficViolationType[] types)
		{
			return log.Select(v => v.Type).Where(types.Contains).ToArray();
		}

		[Fact]
		public void LeavingTheRoadCrossingLinesAndCrashingAreLoggedOnTheMission()
		{
			City(CoreControllerProxy.PresetAsGameplay);
			DevConsole("set; carsprofile 0:0");
			List<TrafficViolation> log = AcceptOfferedMission().TrafficViolations;
			TrafficViolationType[] offRoad = { TrafficViolationType.PrejetiPlneCary, TrafficViolationType.VyjetiZVozovky,
				TrafficViolationType.JizdaMimoJizdniPruh };

			// A car waiting at the red light of the crossroads, and the player behind it on Hlavni.
			Simulator simulator = Sim;
			AICar waiting = simulator.AddCar(0, simulator.TrafficModel.Graph.Edges.First(e => e.Id == 16), 220f, true);
			Warp(-150f, 138.25f, 90f);
			// Over the solid centre line to the left: that line, then driving off the lane, and the car is put back.
			SpeedUpTo(30);
			log.Clear();
			Play.Do("hold Horizontal -0.5 0.5", "wait 1.5");
			Play.Shows("ViolationsConsole/Message/messageText: Jizda mimo jizdni pruh");
			Assert.Equal(new[] { TrafficViolationType.PrejetiPlneCary, TrafficViolationType.JizdaMimoJizdniPruh }, Logged(log, offRoad));
			Assert.Equal(138.25f, Player.transform.position.z, 1);
			Assert.Equal(90f, Player.transform.eulerAngles.y, 1);
			// Off the road to the right.
			SpeedUpTo(30);
			log.Clear();
			Play.Do("hold Horizontal 0.5 0.5", "wait 1.5");
			Assert.Equal(new[] { TrafficViolationType.VyjetiZVozovky, TrafficViolationType.JizdaMimoJizdniPruh }, Logged(log, offRoad));
			// Into the back of the waiting car at 20-something km/h: a light accident, fined, with the crash video offered.
			log.Clear();
			Cruise(25, () => !waiting.Crashed);
			Assert.Equal(new[] { TrafficViolationType.ZpusobeniLehkeDopravniNehody }, log.Select(v => v.Type).Where(t => t.ToString().StartsWith("Zpusobeni")));
			Play.Shows("ViolationsConsole/Message/messageText: Zpusobeni lehke dopravni nehody");
			Play.Shows("FineWindow/fineText: - 500,-");
			Play.Shows("Doslo k nehode. Chcete si ji prehrat?");

			// East on Jizni over its dashed centre line: no violation for the line, one for driving off the lane 2 s later.
			Play.Do("click " + Windows + "PopupMessage/noButton");
			Warp(-40f, -121.75f, 90f);
			SpeedUpTo(30);
			log.Clear();
			Play.Do("hold Horizontal -0.5 0.5", "wait 1");
			Assert.Empty(Logged(log, offRoad));
			Play.Do("wait 2.5");
			Assert.Equal(new[] { TrafficViolationType.JizdaMimoJizdniPruh }, Logged(log, offRoad));
		}

		[Fact]
		public void FinesComeOffTheScoreButNeverTakeItBelowZero()
		{
			City(CoreControllerProxy.PresetAsGameplay, "piratka@example.com", 700);
			DevConsole("set; carsprofile 0:0", "remove pedestrians");
			// 70 km/h on Hlavni (500 of 700), then over the red light (500 of the 200 left) and off the lane.
			Warp(-200f, 138.25f, 90f);
			SpeedUpTo(71);
			Play.Shows("ViolationsConsole/Message/messageText: Vyssi prekroceni rychlosti");
			Assert.Equal(200, Profile.Score);
			Play.Do("hold Vertical 1 0.4", "hold Horizontal -0.5 0.4");
			Play.Shows("ViolationsConsole/Message/messageText: Jizda na cervenou");
			Assert.Equal(0, Profile.Score);
			// When the first message goes, the newest stays at the bottom.
			Play.Do("wait 2.4");
			Assert.Equal(new[] { "Jizda mimo jizdni pruh", "Jizda na cervenou" }, UnityEngine.Object.FindObjectsOfType<ViolationConsoleMessage>()
				.OrderBy(m => m.GetComponent<RectTransform>().anchoredPosition.y).Select(m => m.messageText.text));
			Stop();
			Play.Do("wait 1");
			Assert.Equal("0", Uploaded("piratka@example.com", "Score"));
		}

		[Fact]
		public void MissionsSavedByTheSaverLoadFromTheConsoleRunAgainstTheStopwatchAndPay()
		{
			// A city without authored missions (none offered), a file of one written by XMLMissionSaver on the desktop.
			City(() =>
			{
				CoreControllerProxy.PresetAsGameplay();
				CoreControllerProxy.OverrideMissionsFile = "";
			}, "kuryrka@example.com", 100);
			DevConsole("set; carsprofile 0:0");
			Assert.Empty(Checkpoints(MissionPointType.ComplexMissionStart));
			Mission saved = new Mission(7, new MissionPoint(new Vector3(-184f, 0f, 140f), MissionPointType.ComplexMissionStart, "U autoskoly"),
				"Na cas", "Dovez <dopis> & vcas.", 1234, 2);
			saved.MissionSteps.Add(new MissionStep(new MissionPoint(new Vector3(-75f, 0f, 56f), MissionPointType.MissionTarget, "Skolni ulice",
				new List<MissionPointLimitation> { MissionPointLimitation.StopRequired }), "Jed do Skolni ulice.", 5, 1));
			string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			Assert.True(new XMLMissionSaver().SaveMissions(new List<Mission> { saved }, Path.Combine(desktop, "mise.xml")));
			Play.Do("console load missions; file mise");
			Play.Shows("missions loaded in");
			Play.Do("key BackQuote");
			MissionCheckpoint start = Checkpoints(MissionPointType.ComplexMissionStart).Single();
			Assert.Equal(new Vector3(-184f, 0f, 140f), start.transform.position);

			// Accepted and left standing: the stopwatch runs out after 5 s and the mission fails, unpaid.
			DriveInto(start.transform.position);
			Play.Shows("MissionWindow/missionDescriptionText: Dovez <dopis> & vcas.");
			Play.Do("click " + Windows + "MissionWindow/acceptButton", "wait 1.5");
			Play.Shows("MissionStepConsole/messageText: Jed do Skolni ulice.");
			Play.Shows("StopWatch/minutesText: 0");
			Play.Shows("StopWatch/secondsText: 05");
			Play.Do("wait 6");
			Play.Shows("MissionFailedWindow/missionNameText: Na cas");
			Play.Do("click " + Windows + "MissionFailedWindow/continueButton", "wait 1");
			Assert.Equal(100, Profile.Score);

			// Accepted again and driven to the target within the time: stopping there completes it and pays 1234.
			Play.Do("hold Vertical -1 1", "wait 0.5");
			DriveInto(start.transform.position);
			Play.Do("click " + Windows + "MissionWindow/acceptButton", "wait 1");
			DriveInto(new Vector3(-75f, 0f, 56f));
			Play.Do("wait 1.5");
			Play.Shows("MissionCompletedWindow/missionNameText: Na cas");
			Assert.Equal(1334, Profile.Score);
			Play.Do("wait 1");
			Assert.Equal("7", Uploaded("kuryrka@example.com", "CompletedMissions"));
		}
	}
}

// Dangerous situations while driving, their replay from the menu, the quiz and
// the exam converter, the cinema, the car configurator, the cameras and walking; then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Game.Core;
using Game.Situations;
using Game.TrafficSimulator;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SituationsTests : GameTest
	{
		static CarCamera Camera
		{
			get { return CoreController.Instance.gameplay.carController.carCamera; }
		}

		// The city as the menu's game reaches it (missions, violations and dangerous situations on); with traffic
		// false, no AI cars and no walkers, so a test stages its own.
		static void Game(bool traffic = true)
		{
			Play.Start(scene: "city-v-03", setup: () =>
			{
				CoreControllerProxy.PresetAsGameplay();
				if (!traffic)
				{
					CoreControllerProxy.OverrideCarsProfile = "";
					CoreControllerProxy.OverridePedestriansCount = 0;
				}
			});
			Play.Do("wait 2");
		}

		// An AI car of the simulator on an edge of Level.xml, driving at a steady speed (m/s).
		static AICar Car(int edge, float at, float speed)
		{
			AICar car = Sim.AddCar(0, Sim.TrafficModel.Graph.GetEdgeById(edge), at, true);
			car.carMovement.speedFactor = 0f;
			car.carMovement.SetInstantSpeed(speed);
			car.carMovement.maxSpeed = speed;
			return car;
		}

		const string Situations = "StaticCanvas/DangerousSituationsSetup/Background/";

		[Fact]
		public void DangerousSituationWhileDrivingShowsItsTextsAndClosingResumes()
		{
			Game(traffic: false);
			Play.Do("console show situations");
			Play.Shows(Situations + "CloseDistance/State: Detecting");
			Play.Shows(Situations + "CloseDistance/Probability/Text: 20");
			Play.Shows(Situations + "Pedestrian/Probability/Text: 5");
			foreach (string type in new[] { "CloseDistance", "RightOfWay", "Overtaking", "NoWinker", "Pedestrian" })
				Play.Do("type DangerousSituationsSetup/Background/" + type + "/Probability 0");
			Play.Do("type DangerousSituationsSetup/Background/DrivingInTheOpposite/Probability 150", "click DangerousSituationsSetup/Apply");
			Play.Shows(Situations + "DrivingInTheOpposite/Probability/Text: 100");
			Play.Do("console hide situations", "key BackQuote");

			// A car coming the other way on Hlavni, 50 m ahead in the next lane, swerves into the player's lane.
			Car(17, 88f, 13f);
			Play.Do("wait 5");
			Play.Shows("DangerousSituationWindow/mainTitle: Jizda v protismeru");
			Play.Shows("DangerousSituationWindow/mainText: Protijedouci vozidlo vjelo do vaseho jizdniho pruhu.");
			Play.Shows("DangerousSituationWindow/preventionTitle: Jak tomu predejit");
			Assert.True(Sim.Pause);
			Assert.Equal(CarCameraMode.FlyIn, Camera.CarCameraMode);
			Play.Do("console show situations");
			Play.Shows(Situations + "DrivingInTheOpposite/State: In Progress");
			Play.Do("console hide situations", "key BackQuote");

			Play.Do("click DangerousSituationWindow/Continue", "wait 2");
			Assert.Null(GameObject.Find("DangerousSituationWindow"));
			Assert.False(Sim.Pause);
			Assert.Equal(CarCameraMode.FollowClose, Camera.CarCameraMode);
			float x = Player.transform.position.x;
			Play.Do("hold Vertical 1 2");
			Assert.True(Player.transform.position.x > x + 2f, "the car drives on");
			Play.Do("console show situations");
			Play.Shows(Situations + "CloseDistance/State: Locked");

			// More than 40 km/h over the limit: the car stops, the Speeding window opens, and closing it brings
			// the HUD back.
			Play.Do("console hide situations", "key BackQuote");
			for (int i = 0; i < 100 && !GameObject.Find("DangerousSituationWindow"); i++)
				Play.Do("hold Vertical 1 0.2");
			Play.Shows("DangerousSituationWindow/mainTitle: Rychlost");
			Play.Do("wait 1.5", "click DangerousSituationWindow/Continue", "wait 2");
			Assert.True(CoreController.Instance.gameplay.gameplayGUI.TachometerEnabled);
		}

		static void Replay(string title, float seconds)
		{
			Play.Shows("DangerousSituationWindow/mainTitle: " + title);
			Play.Do("click SituationsGUI/Play", "wait 1");
			Assert.False(GameObject.Find("SituationsGUI/Play"), title + " plays");
			Play.Do("wait " + (seconds - 1));
			Play.Shows("SituationsGUI/Play/PlayText: PREHRAT");
		}

		[Fact]
		public void EachSituationReplaysFromTheMenuWithItsCameraModes()
		{
			Play.Start();
			Play.Do("wait 5", "click Canvas/MenuPanel/TopLevel/Situations", "wait 1.5", "click Canvas/LeftPanel/DangerousSituations/CloseDistance", "wait 8");
			Assert.Equal(CoreMode.Situations, CoreController.Instance.CoreMode);
			// The cinematic look (the selection's start): the camera follows car B from afar until the level's
			// trigger hands it to the CinematicCamera, which watches B from the roadside.
			Replay("Mala vzdalenost", 14.5f);
			Assert.Equal(CarCameraMode.Free, Camera.CarCameraMode);
			Assert.Equal(-324f, Camera.transform.position.x, 1);
			Assert.Equal(2, Sim.Cars.Count(c => c.Crashed));
			// Played again: rewound, and the same crash.
			Replay("Mala vzdalenost", 14.5f);
			Assert.Equal(2, Sim.Cars.Count(c => c.Crashed));

			Play.Do("click SituationsGUI/CameraSelection/DriverLook");
			Assert.Equal(CarCameraMode.DriverLook, Camera.CarCameraMode);
			Play.Do("click SituationsGUI/CameraSelection/CarLook");
			Assert.Equal(CarCameraMode.FollowClose, Camera.CarCameraMode);
			Play.Do("click SituationsGUI/Next", "wait 1");
			Replay("Prednost v jizde", 7f);
			Assert.Equal(CarCameraMode.FollowClose, Camera.CarCameraMode);
			Play.Do("click SituationsGUI/Next", "wait 1");
			Replay("Jizda v protismeru", 8f);
			Play.Do("click SituationsGUI/Next", "wait 1");
			Replay("Predjizdeni", 10f);
			Play.Do("click SituationsGUI/Next", "wait 1");
			Replay("Bez blinkru", 9f);
			Play.Do("click SituationsGUI/Next", "wait 1");
			Replay("Chodec", 9f);
			// The scenario's walker crossed Zapadni to its east kerb.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<Pedestrian>(), w => (w.modelContainer.transform.position - new Vector3(-329.3f, 0.25f, 71.13f)).magnitude < 1f);

			// Stopped while it plays: everything back at the start, the GUI shown.
			Play.Do("click SituationsGUI/Prev", "wait 1", "click SituationsGUI/Play", "wait 2", "click SituationsGUI/Stop", "wait 1");
			Play.Shows("SituationsGUI/Play/PlayText: PREHRAT");
			Assert.True(Sim.Pause);
			Assert.InRange(Sim.Cars[0].transform.position.x, -114f, -111f);
			Play.Do("click SituationsGUI/Menu", "wait 6");
			Assert.Equal("MainMenu", Engine.LoadedScene);
		}
		[Fact]
		public void QuizAsksFiveQuestionsAndTheConverterWritesTheQuizFile()
		{
			Game(traffic: false);
			Play.Do("console quiz", "key BackQuote");
			Assert.True(Sim.Pause);
			QuestionPanel panel = UnityEngine.Object.FindObjectOfType<QuestionPanel>();
			HashSet<string> asked = new HashSet<string>();
			for (int i = 1; i <= 5; i++)
			{
				Play.Shows("QuizWindow/Counter: " + i + " / 5");
				Play.Shows("QuizWindow/QuestionPanel/Question: " + panel.QuizQuestion.Text);
				asked.Add(panel.QuizQuestion.Text);
				int right = panel.QuizQuestion.CorrectAnswer;
				if (i == 1)
				{
					Play.Do("click QuestionPanel/Answer" + right);
					Assert.Equal(QuizWindow.MoneyBonus, global::Game.User.UserManager.Instance.UserProfile.Score);
					Play.Shows("FineWindow/fineText: 500,-");
				}
				if (i == 2)
				{
					Play.Do("click QuestionPanel/Answer" + (right + 1) % 3, "click QuestionPanel/Answer" + right);
					Assert.Equal(Color.red, panel.answerButtons[(right + 1) % 3].GetComponentInChildren<UnityEngine.UI.Text>().color);
					Assert.Equal(Color.green, panel.answerButtons[right].GetComponentInChildren<UnityEngine.UI.Text>().color);
					Assert.Equal(QuizWindow.MoneyBonus, global::Game.User.UserManager.Instance.UserProfile.Score);
				}
				Play.Do("click QuizWindow/Continue");
			}
			Assert.Equal(5, asked.Count);
			Assert.Null(GameObject.Find("QuizWindow"));
			Assert.False(Sim.Pause);

			// The exam converter turns the text export into a quiz file of the same format.
			string desktop = Desktop();
			global::Player.Scenes.RegisterSituationScenes();
			Play.Do("scene DorrotraTestu", "wait 1");
			Play.Shows("Readout: otazky.xml: 5 questions, 5 answers marked correct");
			XmlDocument quiz = new XmlDocument();
			quiz.Load(Path.Combine(desktop, "otazky.xml"));
			QuizQuestion first = new QuizQuestion(quiz.SelectSingleNode("/Quiz/Question"));
			Assert.StartsWith("Na krizovatce, kde prednost v jizde neni upravena", first.Text);
			Assert.Equal("vozidlum prijizdejicim zprava.", first.Answers[first.CorrectAnswer]);
		}

		[Fact]
		public void CinemaOpensFromTheConsoleAndTheCheckpointPlaysAndGoesBack()
		{
			Game(traffic: false);
			Play.Do("console cinema", "key BackQuote");
			Play.Shows("CinemaWindow/Movies/Video1/Title: Prednost v jizde");
			Assert.True(Sim.Pause);
			// The pointer over a video lights it up; moved away, it dims.
			UnityEngine.UI.Image video = GameObject.Find("CinemaWindow/Movies/Video1").GetComponent<UnityEngine.UI.Image>();
			Play.Do("mouse 650 470");
			Assert.Equal(1f, video.color.a);
			Play.Do("mouse 100 100");
			Assert.Equal(0.9f, video.color.a);
			Play.Do("click CinemaWindow/Movies/Video1", "wait 1");
			Play.Shows("CinemaWindow/Screen/Player/Caption: PREHRAVA SE VIDEO");
			Assert.False(GameObject.Find("CinemaWindow/Movies"));
			MovieTexture movie = (MovieTexture)GameObject.Find("CinemaWindow/Screen/Player").GetComponent<UnityEngine.UI.RawImage>().texture;
			Assert.Equal("Prednost v jizde", movie.name);
			Assert.True(movie.isPlaying);
			Play.Do("click CinemaWindow/Back", "wait 1");
			Assert.False(movie.isPlaying);
			Play.Shows("CinemaWindow/Movies/Video0/Title: Bezpecna vzdalenost");
			Play.Do("click CinemaWindow/Back", "wait 1");
			Assert.Null(GameObject.Find("CinemaWindow"));
			Assert.False(Sim.Pause);

			// The cinema on Severni street: the car driving in is stopped and the window opens; Cancel closes it.
			Play.Do("console warp to; position -240,0,278.25; rotation 90", "key BackQuote", "hold Vertical 1 5", "wait 1");
			Play.Shows("CinemaWindow/Title: KINO AUTOSKOLY");
			Assert.InRange(Player.transform.position.x, -206f, -194f);
			Assert.Equal(0f, Player.ComputedSpeed, 1);
			Play.Do("click CinemaWindow/Movies/Video2", "wait 2", "click CinemaWindow/Screen/Player", "wait 1");
			Play.Shows("CinemaWindow/Movies/Video2/Title: Chodci na prechodu");
			Play.Do("key Cancel", "wait 1");
			Assert.Null(GameObject.Find("CinemaWindow"));
		}

		[Fact]
		public void CarConfiguratorShowsEditsAndAppliesTheCar()
		{
			Game(traffic: false);
			const string window = "CarConfigurator(Clone)/Window/";
			Play.Do("console car config", "key BackQuote");
			Play.Shows(window + "Wheels/frontLeftWheelConfig/suspensionSpringInput/Text: 35000");
			Play.Do("click " + window + "EngineButton");
			Play.Shows(window + "Engine/carWeight/Input/Text: 1400");
			Play.Shows(window + "Engine/maxSpeedForward/Input/Text: 190");
			Play.Do("type " + window + "Engine/carWeight/Input 1550", "type " + window + "Engine/maxSteerAngle/Input 120",
				"click " + window + "Engine/absEnabled", "click " + window + "Apply");
			EVP.VehicleController vehicle = Player.GetComponent<EVP.VehicleController>();
			Assert.Equal(1550f, Player.GetComponent<Rigidbody>().mass);
			// The slider's range ends at 89 degrees.
			Assert.Equal(89f, vehicle.maxSteerAngle);
			Assert.False(vehicle.absEnabled);

			// The title bar drags the window.
			Play.Do("mouse 640 560", "press Mouse0", "mouse 700 500", "release Mouse0", "mouse 500 300");
			Assert.Equal(new Vector2(60f, -60f), GameObject.Find("CarConfigurator(Clone)/Window").GetComponent<RectTransform>().anchoredPosition);
			Play.Do("click " + window + "Close", "wait 0.1");
			Assert.Null(GameObject.Find("CarConfigurator(Clone)"));
		}

		[Fact]
		public void IntroCameraFliesInTheCameraKeysSwitchAndTheDriverWalksAndGetsBackIn()
		{
			Play.Start();
			global::Player.Scenes.RegisterSituationScenes();
			Play.Do("scene RotationalCamera", "wait 3");
			Play.Shows("Readout: Intro camera circling the car, 11 m away");
			Transform intro = GameObject.Find("IntroCamera").transform;
			Vector3 from = intro.position;
			Play.Do("wait 1");
			Assert.True((intro.position - from).magnitude > 1f, "the intro camera circles");
			Assert.Equal(CoreMode.SimulatorOnly, CoreController.Instance.CoreMode);

			Play.Do("key Space", "wait 0.3");
			Play.Shows("Readout: Car camera FlyIn; driving");
			Assert.Equal(CoreMode.Gameplay, CoreController.Instance.CoreMode);
			Play.Do("wait 1");
			Play.Shows("Readout: Car camera FollowClose; driving");
			Assert.True(Player.EngineOn);
			Play.Do("key Alpha1");
			Play.Shows("Readout: Car camera DriverLook");
			Assert.Equal(Player.carCameraPoints.driverLook.position, Camera.transform.position);
			Play.Do("key Alpha3");
			Play.Shows("Readout: Car camera FollowDistant");
			Play.Do("key Alpha2", "key Camera");
			Play.Shows("Readout: Car camera FollowDistant");

			// Out of the car: the avatar stands by its left side and walks; looking down at the car, Return
			// gets back in, and the camera flies back in from the avatar's eyes.
			Play.Do("key Return", "wait 0.5");
			Play.Shows("Readout: Car camera FollowDistant; walking");
			Play.Shows("PositionLabel/Text: -220 x 140");
			Assert.True(CoreController.Instance.gameplay.gameplayGUI.crosshair.activeSelf);
			Play.Do("hold A 0.3");
			Play.Shows("PositionLabel/Text: -217 x 140");
			// Walking into the car stops at its side.
			Play.Do("hold D 0.3", "hold W 1");
			Play.Shows("PositionLabel/Text: -220 x 140");
			Play.Do("key Return", "wait 0.5");
			Play.Shows("; walking");
			Play.Do("hold Mouse_Y -0.035 1", "key Return", "wait 0.2");
			Play.Shows("Readout: Car camera FlyIn; driving");
			Play.Shows("PositionLabel/Text: -220 x 138");
			// A view chosen during the fly-in stays when the fly-in's time is up.
			Play.Do("key Alpha1", "wait 1");
			Play.Shows("Readout: Car camera DriverLook; driving");
		}

		// Only this situation can happen (probability 1, the others 0).
		static void Only(DangerousSituationType type)
		{
			foreach (DangerousSituation situation in Player.GetComponent<DangerousSituationsGenerator>().DangerousSituations)
				situation.Probability = situation.Type == type ? 1f : 0f;
		}

		static void Drive(float speed)
		{
			Player.GetComponent<Rigidbody>().velocity = Player.transform.forward * speed;
		}

		[Theory]
		[InlineData(DangerousSituationType.CloseDistance, "Mala vzdalenost")]
		[InlineData(DangerousSituationType.Overtaking, "Predjizdeni")]
		[InlineData(DangerousSituationType.NoWinker, "Bez blinkru")]
		[InlineData(DangerousSituationType.Pedestrian, "Chodec")]
		[InlineData(DangerousSituationType.RightOfWay, "Prednost v jizde")]
		public void EachSituationIsRaisedWhenItsConditionIsMet(DangerousSituationType type, string title)
		{
			Game(traffic: false);
			Only(type);
			AICar culprit = null;
			switch (type)
			{
				case DangerousSituationType.CloseDistance:
					// 12 m behind a car going a little slower: nearer than one second's drive for 3 s.
					culprit = Car(16, 118f, 11.5f);
					Drive(12f);
					break;
				case DangerousSituationType.Overtaking:
					// The level's trigger just after the start: a slow car 50 m ahead on the other lane, a fast one
					// overtaking it.
					Drive(8f);
					break;
				case DangerousSituationType.NoWinker:
					// Turning right from Hlavni onto Vychodni (J6), which has the right of way, through the level's
					// trigger; a car coming down Vychodni turns right into Hlavni without indicating.
					Play.Do("console warp to; position 248,0,138.25; rotation 90", "key BackQuote", "key RightIndicator");
					culprit = Car(7, 100f, 13f);
					culprit.ForceNextDirection(global::Game.Traffic.AICarProxy.NextDirection.Right);
					Drive(2f);
					break;
				case DangerousSituationType.Pedestrian:
					// A walker on the right-hand pavement, 15 m ahead of the car doing 36 km/h.
					Sim.pedestriansController.PedestriansCount = 1;
					Play.Do("wait 0.5");
					Sim.pedestriansController.Pedestrians[0].WarpTo(new Vector3(-200f, 0.25f, 135.25f));
					Drive(10f);
					break;
				case DangerousSituationType.RightOfWay:
					// Down Vychodni, which has the right of way at J6; a car on Hlavni is about to give way.
					Play.Do("console warp to; position 265.25,0,175; rotation 180", "key BackQuote");
					culprit = Car(18, 300f, 10f);
					Drive(10f);
					break;
			}
			for (int i = 0; i < 60 && !GameObject.Find("DangerousSituationWindow/mainTitle"); i++)
				Play.Do("wait 0.1");
			Play.Shows("DangerousSituationWindow/mainTitle: " + title);
			if (culprit != null)
				Assert.True(culprit.Hightlighted, "the culprit is highlighted");
		}
		// The texts of the questions the quiz window shows, from the first to the last.
		static List<string> QuizRound()
		{
			Play.Do("console quiz", "key BackQuote");
			QuestionPanel panel = UnityEngine.Object.FindObjectOfType<QuestionPanel>();
			List<string> asked = new List<string>();
			for (int i = 0; i < QuizWindow.QuestionCount; i++)
			{
				asked.Add(panel.QuizQuestion.Text);
				Assert.InRange(panel.QuizQuestion.CorrectAnswer, 0, panel.QuizQuestion.Answers.Count - 1);
				Play.Do("click QuizWindow/Continue");
			}
			Assert.Null(GameObject.Find("QuizWindow"));
			return asked;
		}

		[Fact]
		public void QuizDrawsItsQuestionsWithoutRepeatsUntilThePoolRunsOut()
		{
			Game(traffic: false);
			// With three questions in the file only, all three come before any repeats.
			string file = Path.Combine(UnityEngine.Resources.Root, "Config", "Quiz.xml");
			XmlDocument quiz = new XmlDocument();
			quiz.Load(file);
			foreach (XmlNode question in quiz.SelectNodes("/Quiz/Question").Cast<XmlNode>().Skip(3).ToList())
				question.ParentNode.RemoveChild(question);
			quiz.Save(file);
			List<string> asked = QuizRound();
			Assert.Equal(3, asked.Take(3).Distinct().Count());
			Assert.NotEqual(asked[3], asked[4]);
		}

		[Fact]
		public void CameraButtonCyclesTheModesKeysPickThemAndTopDownHoldsWhilePressed()
		{
			Game(traffic: false);
			List<CarCameraMode> cycle = new List<CarCameraMode>();
			for (int i = 0; i < 4; i++)
			{
				Play.Do("key Camera");
				cycle.Add(Camera.CarCameraMode);
			}
			Assert.Equal(new[] { CarCameraMode.FollowDistant, CarCameraMode.DriverLook, CarCameraMode.UserFree, CarCameraMode.FollowClose }, cycle);
			// Outside development builds the driver's view goes back to the close follow.
			global::Game.Core.Version.IsDevel = false;
			Play.Do("key Alpha1", "key Camera");
			Assert.Equal(CarCameraMode.FollowClose, Camera.CarCameraMode);
			global::Game.Core.Version.IsDevel = true;

			Play.Do("key Alpha3", "press TopDownCamera");
			Assert.Equal(CarCameraMode.TopDown, Camera.CarCameraMode);
			Play.Do("wait 1");
			Assert.Equal(60f, Camera.transform.position.y, 0);
			Play.Do("release TopDownCamera");
			Assert.Equal(CarCameraMode.FollowDistant, Camera.CarCameraMode);

			// Ignored while the game is paused.
			Play.Do("console pause", "key BackQuote", "key Alpha1");
			Assert.Equal(CarCameraMode.FollowDistant, Camera.CarCameraMode);
			Play.Do("console resume", "key BackQuote", "key Alpha1");
			Assert.Equal(CarCameraMode.DriverLook, Camera.CarCameraMode);
			Assert.True(CoreController.Instance.gameplay.gameplayGUI.mirrors.Visible);
		}

		[Fact]
		public void CarConfigRoundTripsThroughItsXmlFileAndABadFileChangesNothing()
		{
			Game(traffic: false);
			string desktop = Desktop();
			EVP.VehicleController vehicle = Player.GetComponent<EVP.VehicleController>();
			vehicle.brakeMode = EVP.VehicleController.BrakeMode.Ratio;
			vehicle.maxBrakeRatio = 0.7f;
			vehicle.wheels[2].wheelCollider.suspensionSpring = new JointSpring { spring = 31000f, damper = 4200f };
			vehicle.wheels[3].handbrake = false;
			Player.GetComponent<EVP.VehicleAudio>().engine.gears = 6;
			CarSimulationConfig saved = new CarSimulationConfig();
			saved.InitFromPlayerCar(Player);
			const string window = "CarConfigurator(Clone)/Window/";
			Play.Do("console car config", "key BackQuote", "type " + window + "FileName auto.xml", "click " + window + "Save");
			string xml = File.ReadAllText(Path.Combine(desktop, "auto.xml"));
			Assert.Contains("<BrakeMode>ratio</BrakeMode>", xml);
			Assert.Contains("<RearLeftWheel>", xml);

			// Everything changed, then the file loaded back.
			CarsConfig.GetCarConfig(CarType.SkodaFabia).SimulationConfig.ApplyToPlayerCar(Player);
			Play.Do("click " + window + "Load");
			CarSimulationConfig loaded = new CarSimulationConfig();
			loaded.InitFromPlayerCar(Player);
			Assert.Equal(Serialized(saved), Serialized(loaded));
			Assert.Equal(EVP.VehicleController.BrakeMode.Ratio, vehicle.brakeMode);
			Assert.Equal(31000f, vehicle.wheels[2].wheelCollider.suspensionSpring.spring);
			Assert.False(vehicle.wheels[3].handbrake);
			Assert.Equal(6, Player.GetComponent<EVP.VehicleAudio>().engine.gears);

			// A file without its Motor section: the error is told, the car keeps its values.
			File.WriteAllText(Path.Combine(desktop, "spatne.xml"), System.Text.RegularExpressions.Regex.Replace(xml, "<Motor>.*</Motor>", "", System.Text.RegularExpressions.RegexOptions.Singleline));
			vehicle.maxSpeedForward = 150f;
			List<string> errors = new List<string>();
			Application.LogCallback log = (text, trace, logType) => { if (logType == LogType.Error) errors.Add(text); };
			Application.logMessageReceived += log;
			Play.Do("type " + window + "FileName spatne", "click " + window + "Load");
			Application.logMessageReceived -= log;
			Assert.Single(errors);
			Assert.Equal(150f, vehicle.maxSpeedForward);
		}

		[Fact]
		public void OnAMachineWithADecimalCommaTheCarsLoadAndASavedCarConfigReadsBack()
		{
			CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = "\u00a0";
			CultureInfo.CurrentCulture = comma;
			try
			{
				Game(traffic: false);
				Assert.Contains("<WheelDampingRate>0.25</WheelDampingRate>", Serialized(CarsConfig.GetCarConfig(CarType.SkodaFabia).SimulationConfig));
				Desktop();
				CarSimulationConfig saved = new CarSimulationConfig();
				saved.InitFromPlayerCar(Player);
				const string window = "CarConfigurator(Clone)/Window/";
				Play.Do("console car config", "key BackQuote", "type " + window + "FileName auto.xml", "click " + window + "Save", "click " + window + "Load");
				CarSimulationConfig loaded = new CarSimulationConfig();
				loaded.InitFromPlayerCar(Player);
				Assert.Equal(Serialized(saved), Serialized(loaded));
			}
			finally
			{
				CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			}
		}

		static string Serialized(CarSimulationConfig config)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			config.Serialize(sb, 0);
			return sb.ToString();
		}

		[Fact]
		public void ConverterParsesEachQuestionItsOptionsAndTheAnswerKey()
		{
			Play.Start();
			string desktop = Desktop();
			File.WriteAllText(Path.Combine(UnityEngine.Resources.Root, "Others", "testy_vestnik.txt"), string.Join("\n",
				"Kapitola 2",
				"02010001 [2 b] Vozidlo na obrazku ma",
				"barvu: zelenou",
				"a)",
				"b) modrou barvu,",
				"ktera je tmava.",
				"c) cervenou",
				"barvou.",
				"02010002 [1 b] Otazka bez klice:",
				"a) ano.",
				"b) ne.",
				"Kapitola 4",
				"04010001 [1 b] Otazka kapitoly 4:",
				"a) ano.",
				"b) ne.",
				"9. 9. 2015",
				"Klic spravnych odpovedi",
				"02010001 A",
				"04010001 b"));
			global::Player.Scenes.RegisterSituationScenes();
			Play.Do("scene DorrotraTestu", "wait 1");
			XmlDocument quiz = new XmlDocument();
			quiz.Load(Path.Combine(desktop, "otazky.xml"));
			XmlNodeList questions = quiz.SelectNodes("/Quiz/Question");
			// Chapter 4 is left out.
			Assert.Equal(2, questions.Count);
			QuizQuestion colour = new QuizQuestion(questions[0]);
			// The text before a bare "a)" up to its colon ends the question; after the colon it is option a.
			Assert.Equal("Vozidlo na obrazku ma barvu:", colour.Text);
			Assert.Equal(new[] { "zelenou", "modrou barvu, ktera je tmava.", "cervenou barvou." }, colour.Answers);
			// The key's "A" marks option a.
			Assert.Equal(0, colour.CorrectAnswer);
			QuizQuestion unkeyed = new QuizQuestion(questions[1]);
			Assert.Equal(new[] { "ano.", "ne." }, unkeyed.Answers);
			Assert.Equal(-1, unkeyed.CorrectAnswer);
		}
	}
}

// The dangerous situations' replay (the SituationsController prefab with its GUI and one object per
// scenario) and probability panel, the car configurator, the GUI's quiz, cinema and dangerous-situation
// windows, and the game scene's objects of the cameras and the cinema: the CinematicCamera that trigger
// scripts drive, the cinema checkpoint on Severni street, and the walking avatar's controls.
using System.Collections.Generic;
using System.Reflection;
using Game.Core;
using Game.Situations;
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The replay of dangerous situations: its GUI and one object per scenario. The scenario objects are
		// named after their scripts: the trigger scripts of Config/ScenarioLevels find them by these names
		// (Target=CloseDistanceScenario...), and a walker of the city is named "Pedestrian".
		static SituationsController CitySituations()
		{
			CitySceneObjects();
			GameObject go = Kit.Prefab("SituationsController");
			SituationsController situations = go.AddComponent<SituationsController>();
			Canvas canvas = Kit.UI<Canvas>("SituationsGUI", go.transform);
			SituationsGUI gui = canvas.gameObject.AddComponent<SituationsGUI>();
			gui.canvas = canvas;
			situations.situationsGUI = gui;
			gui.prevButton = Kit.Button("Prev", canvas.transform, "PREDCHOZI");
			gui.prevButton.onClick.AddPersistentListener(situations.PrevSituation);
			gui.playButton = Kit.Button("Play", canvas.transform, "PREHRAT");
			gui.playButton.onClick.AddPersistentListener(situations.PlaySituation);
			gui.nextButton = Kit.Button("Next", canvas.transform, "DALSI");
			gui.nextButton.onClick.AddPersistentListener(situations.NextSituation);
			Kit.Button("Stop", canvas.transform, "ZASTAVIT").onClick.AddPersistentListener(situations.StopSituation);
			Kit.Button("Menu", canvas.transform, "HLAVNI MENU").onClick.AddPersistentListener(situations.ExitToMainMenu);

			CameraSelection selection = Kit.UI<CameraSelection>("CameraSelection", canvas.transform);
			ToggleGroup group = selection.gameObject.AddComponent<ToggleGroup>();
			CitySelectionToggle(selection, group, "DriverLook", "RIDIC", selection.SetDriverLook, false);
			CitySelectionToggle(selection, group, "CarLook", "AUTO", selection.SetCarLook, false);
			CitySelectionToggle(selection, group, "CinematicLook", "KAMERA", selection.SetCinematicLook, true);
			gui.cameraSelection = selection;

			situations.simpleScenario = CityScenario<SimpleScenario>(go.transform);
			situations.closeDistance = CityScenario<CloseDistanceScenario>(go.transform);
			situations.rightOfWay = CityScenario<RightOfWayScenario>(go.transform);
			situations.drivingInTheOpposite = CityScenario<DrivingInTheOppositeScenario>(go.transform);
			situations.overtaking = CityScenario<OvertakingScenario>(go.transform);
			situations.noWinker = CityScenario<NoWinkerScenario>(go.transform);
			situations.pedestrian = CityScenario<PedestrianScenario>(go.transform);
			return situations;
		}

		// One of the camera selection's three toggles (0 driver, 1 car, 2 cinematic; the selection starts at 2).
		static void CitySelectionToggle(CameraSelection selection, ToggleGroup group, string name, string label, UnityEngine.Events.UnityAction<bool> handler, bool on)
		{
			Toggle toggle = Kit.UI<Toggle>(name, selection.transform);
			Kit.Text(name + "Text", toggle.transform, label);
			toggle.isOn = on;
			toggle.group = group;
			toggle.onValueChanged.AddPersistentListener(handler);
		}

		// A scenario's object, inactive until the controller switches to it.
		static T CityScenario<T>(Transform controller) where T : SituationScenario
		{
			T scenario = Kit.Add<T>(typeof(T).Name, controller);
			scenario.gameObject.SetActive(false);
			return scenario;
		}

		// The scene's objects of the cameras and the cinema (not part of the CoreController prefab).
		static void CitySceneObjects()
		{
			// The object the levels' trigger scripts drive (Target=CinematicCamera;Method=StartCamera|StopCamera).
			Kit.Add<CinematicCameraScriptController>("CinematicCamera");

			// The cinema on Severni street, west of Skolni: a trigger across both lanes; the player's car
			// that drives in is stopped and the cinema window opens.
			GameObject cinema = CityAt("CinemaCheckpoint", null, -200f, 0f, 280f, typeof(BoxCollider));
			BoxCollider box = cinema.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 1.5f, 0f);
			box.size = new Vector3(4f, 3f, 9f);
			cinema.AddComponent<CinemaCheckpoint>();
		}

		// The walking avatar's controls, as the first-person controller prefab has them: the axes and WASD
		// walk it (FPSInputController drives its CharacterMotor), the mouse turns it and tilts its camera.
		static void CityWalking(FPSAvatar avatar)
		{
			if (avatar.GetComponent<FPSInputController>() == null)
				avatar.gameObject.AddComponent<FPSInputController>();
			if (avatar.GetComponent<SmoothMouseLook>() == null)
				avatar.gameObject.AddComponent<SmoothMouseLook>().axes = SmoothMouseLook.RotationAxes.MouseX;
			if (avatar.avatarCamera.GetComponent<SmoothMouseLook>() == null)
				avatar.avatarCamera.gameObject.AddComponent<SmoothMouseLook>().axes = SmoothMouseLook.RotationAxes.MouseY;
		}

		// The car configurator window: the panels of wheels, engine and sound with a field per value, the
		// file name, and its buttons.
		static CarConfigurator CityCarConfigurator()
		{
			GameObject go = Kit.Prefab("CarConfigurator", typeof(RectTransform), typeof(Canvas));
			CarConfigurator configurator = go.AddComponent<CarConfigurator>();
			configurator.window = Kit.UI<RectTransform>("Window", go.transform);
			Transform window = configurator.window;
			// The title bar at the window's top drags the window.
			Text title = Kit.Text("Title", window, "KONFIGURACE AUTA");
			title.rectTransform.anchoredPosition = new Vector2(0f, 200f);
			title.rectTransform.sizeDelta = new Vector2(400f, 40f);
			CityEvent(title.gameObject, EventTriggerType.PointerDown).AddPersistentListener(configurator.PointerDown);
			CityEvent(title.gameObject, EventTriggerType.PointerUp).AddPersistentListener(configurator.PointerUp);
			configurator.wheelsPanel = CityConfigPanel<CarConfiguratorWheelsPanel>("Wheels", window);
			configurator.enginePanel = CityConfigPanel<CarConfiguratorEnginePanel>("Engine", window);
			configurator.audioPanel = CityConfigPanel<CarConfiguratorAudioPanel>("Audio", window);
			configurator.filenameInput = Kit.Input("FileName", window);
			configurator.filenameInput.text = "auto";
			Kit.Button("WheelsButton", window, "KOLA").onClick.AddPersistentListener(configurator.WheelsButtonHandler);
			Kit.Button("EngineButton", window, "MOTOR").onClick.AddPersistentListener(configurator.EngineButtonHandler);
			Kit.Button("AudioButton", window, "ZVUK").onClick.AddPersistentListener(configurator.AudioButtonHandler);
			Kit.Button("Apply", window, "POUZIT").onClick.AddPersistentListener(configurator.ApplyButtonHandler);
			Kit.Button("Save", window, "ULOZIT").onClick.AddPersistentListener(configurator.SaveButtonHandler);
			Kit.Button("Load", window, "NACIST").onClick.AddPersistentListener(configurator.LoadButtonHandler);
			Kit.Button("Close", window, "ZAVRIT").onClick.AddPersistentListener(configurator.CloseButtonHandler);
			return configurator;
		}

		// The ranges of the configurator's sliders (those of the vehicle controller's inspector).
		static readonly Dictionary<string, Vector2> CitySliderRanges = new Dictionary<string, Vector2>
		{
			{ "tireFriction", new Vector2(0f, 2f) }, { "antiRoll", new Vector2(0f, 0.99f) }, { "maxSteerAngle", new Vector2(0f, 89f) },
			{ "forceCurveShape", new Vector2(-1f, 1f) }, { "tcRatio", new Vector2(0f, 1f) }, { "absRatio", new Vector2(0f, 1f) },
			{ "espRatio", new Vector2(0f, 1f) },
		};

		// A configurator panel: each public field gets its part, named after the field.
		static T CityConfigPanel<T>(string name, Transform parent) where T : Component
		{
			T panel = Kit.UI<T>(name, parent);
			Transform t = panel.transform;
			foreach (FieldInfo f in typeof(T).GetFields())
			{
				object part = null;
				if (f.FieldType == typeof(InputField))
					part = Kit.Input(f.Name, t);
				else if (f.FieldType == typeof(Toggle))
					part = CityToggle(f.Name, t);
				else if (f.FieldType == typeof(CarConfiguratorValuePanel))
				{
					CarConfiguratorValuePanel value = Kit.UI<CarConfiguratorValuePanel>(f.Name, t);
					value.input = Kit.Input("Input", value.transform);
					part = value;
				}
				else if (f.FieldType == typeof(CarConfiguratorSliderPanel))
				{
					CarConfiguratorSliderPanel slider = Kit.UI<CarConfiguratorSliderPanel>(f.Name, t);
					slider.slider = Kit.Slider("Slider", slider.transform, CitySliderRanges[f.Name].x, CitySliderRanges[f.Name].y);
					slider.slider.onValueChanged.AddPersistentListener(slider.SliderValueChanged);
					slider.input = Kit.Input("Input", slider.transform);
					slider.input.onValueChanged.AddPersistentListener(slider.InputValueChanged);
					slider.input.onEndEdit.AddPersistentListener(slider.InputValueEnd);
					part = slider;
				}
				else if (f.FieldType == typeof(CarConfiguratorBrakeModePanel))
				{
					CarConfiguratorBrakeModePanel mode = Kit.UI<CarConfiguratorBrakeModePanel>(f.Name, t);
					ToggleGroup group = mode.gameObject.AddComponent<ToggleGroup>();
					mode.ratioToggle = CityToggle("Ratio", mode.transform);
					mode.ratioToggle.group = group;
					mode.slipToggle = CityToggle("Slip", mode.transform);
					mode.slipToggle.group = group;
					part = mode;
				}
				else if (f.FieldType == typeof(CarConfiguratorWheelConfig))
					part = CityConfigPanel<CarConfiguratorWheelConfig>(f.Name, t);
				if (part != null)
					f.SetValue(panel, part);
			}
			return panel;
		}

		static Toggle CityToggle(string name, Transform parent)
		{
			Toggle toggle = Kit.UI<Toggle>(name, parent);
			Kit.Text("Label", toggle.transform, name);
			return toggle;
		}

		// The probability panel of dangerous situations (console "show situations", "hide situations"): one
		// row per situation with its type, state and probability in percent; Apply sets the typed values.
		static DangerousSituationsSetup CitySituationsSetup(Transform canvas)
		{
			DangerousSituationsSetup setup = Kit.UI<DangerousSituationsSetup>("DangerousSituationsSetup", canvas);
			setup.backgroundPanel = Kit.UI<RectTransform>("Background", setup.transform);
			Kit.Text("Title", setup.backgroundPanel, "NEBEZPECNE SITUACE: PRAVDEPODOBNOST %");
			DangerousSituationSetup row = Kit.UI<DangerousSituationSetup>("Row", setup.backgroundPanel);
			row.typeText = Kit.Text("Type", row.transform);
			row.stateText = Kit.Text("State", row.transform);
			row.probInput = Kit.Input("Probability", row.transform);
			setup.situationSetupPrefab = row;
			Kit.Button("Apply", setup.transform, "POUZIT").onClick.AddPersistentListener(setup.ApplyProbabilities);
			return setup;
		}

		// The windows of the quiz, the cinema and the dangerous situations that GameplayGUI opens.
		static void CitySituationWindows(GameplayGUI gui, Transform windows)
		{
			CityWalking(gui.transform.parent.GetComponent<Gameplay>().fpsController.fpsAvatar);

			DangerousSituationWindow situation = Kit.UI<DangerousSituationWindow>("DangerousSituationWindow", windows);
			situation.continueButton = Kit.Button("Continue", situation.transform, "POKRACOVAT");
			situation.continueButton.onClick.AddPersistentListener<bool>(situation.CloseWindow, true);
			gui.dangerousSituationWindow = Kit.Fill(situation);
			situation.gameObject.SetActive(false);

			QuizWindow quiz = Kit.UI<QuizWindow>("QuizWindow", windows);
			Kit.Text("Title", quiz.transform, "KVIZ Z PRAVIDEL");
			quiz.counterText = Kit.Text("Counter", quiz.transform);
			QuestionPanel panel = Kit.UI<QuestionPanel>("QuestionPanel", quiz.transform);
			panel.questionText = Kit.Text("Question", panel.transform);
			panel.answerButtons = new Button[3];
			for (int i = 0; i < panel.answerButtons.Length; i++)
			{
				panel.answerButtons[i] = Kit.Button("Answer" + i, panel.transform, "");
				panel.answerButtons[i].onClick.AddPersistentListener<int>(panel.AnswerButtonHandler, i);
			}
			quiz.questionPanel = panel;
			Kit.Button("Continue", quiz.transform, "POKRACOVAT").onClick.AddPersistentListener(quiz.ContinueButtonHandler);
			quiz.gameObject.SetActive(false);
			gui.quizWindow = quiz;

			gui.cinemaWindowPrefab = CityCinemaWindow();
		}

		// The cinema window (a prefab GameplayGUI instantiates): the list of videos, the screen that plays one
		// (a click on it stops it), the cover that fades in while it plays, and Back.
		static CinemaWindow CityCinemaWindow()
		{
			GameObject go = Kit.Prefab("CinemaWindow", typeof(RectTransform), typeof(Canvas));
			CinemaWindow cinema = go.AddComponent<CinemaWindow>();
			Kit.Text("Title", go.transform, "KINO AUTOSKOLY");
			cinema.cover = Kit.UI<Image>("Cover", go.transform);
			RectTransform screen = Kit.UI<RectTransform>("Screen", go.transform);
			screen.sizeDelta = new Vector2(960f, 540f);
			cinema.player = Kit.UI<RawImage>("Player", screen);
			Kit.Text("Caption", cinema.player.transform, "PREHRAVA SE VIDEO (KLIKNUTIM ZASTAVITE)");
			CityEvent(cinema.player.gameObject, EventTriggerType.PointerClick).AddPersistentListener(cinema.VideoClickHandler);
			cinema.moviesList = Kit.UI("Movies", go.transform, typeof(ScrollRect));
			string[] titles = { "Bezpecna vzdalenost", "Prednost v jizde", "Chodci na prechodu" };
			for (int i = 0; i < titles.Length; i++)
			{
				CinemaVideoPanel video = Kit.UI<CinemaVideoPanel>("Video" + i, cinema.moviesList.transform);
				video.image = video.gameObject.AddComponent<Image>();
				video.text = Kit.Text("Title", video.transform, titles[i]);
				video.video = new MovieTexture(1280, 720, 60f + 30f * i);
				video.video.name = titles[i];
				// In a row above the screen's middle, 300 wide, 320 apart.
				RectTransform rect = video.GetComponent<RectTransform>();
				rect.anchoredPosition = new Vector2(-320f + 320f * i, 100f);
				rect.sizeDelta = new Vector2(300f, 180f);
				CityEvent(video.gameObject, EventTriggerType.PointerClick).AddPersistentListener(video.PointerClickHandler);
				CityEvent(video.gameObject, EventTriggerType.PointerEnter).AddPersistentListener(video.PointerOverHandler);
				CityEvent(video.gameObject, EventTriggerType.PointerExit).AddPersistentListener(video.PointerOutHandler);
			}
			Kit.Button("Back", go.transform, "ZPET").onClick.AddPersistentListener(cinema.BackButtonHandler);
			return cinema;
		}

		// An entry of the object's event trigger for the event, whose callback the inspector wires.
		static EventTrigger.TriggerEvent CityEvent(GameObject go, EventTriggerType type)
		{
			EventTrigger trigger = go.GetComponent<EventTrigger>();
			if (trigger == null)
				trigger = go.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
			trigger.triggers.Add(entry);
			return entry.callback;
		}
	}
}

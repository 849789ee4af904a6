// The dangerous situations' replay and probability panel, the car configurator, and the GUI's quiz,
// cinema and dangerous-situation windows.
using Game.Cameras;
using Game.Core;
using Game.Menu;
using Game.Situations;
using Game.TrafficEditor;
using Game.TrafficSimulator;
using UnityEngine.UI;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The replay of dangerous situations: its GUI and one object per scenario.
		static SituationsController CitySituations()
		{
			GameObject go = Kit.Prefab("SituationsController");
			SituationsController situations = go.AddComponent<SituationsController>();
			Canvas canvas = Kit.UI<Canvas>("SituationsGUI", go.transform);
			SituationsGUI gui = Kit.Fill(canvas.gameObject.AddComponent<SituationsGUI>());
			gui.canvas = canvas;
			gui.cameraSelection = Kit.UI<CameraSelection>("CameraSelection", canvas.transform);
			situations.situationsGUI = gui;
			situations.simpleScenario = Kit.Add<SimpleScenario>("Simple", go.transform);
			situations.closeDistance = Kit.Add<CloseDistanceScenario>("CloseDistance", go.transform);
			situations.rightOfWay = Kit.Add<RightOfWayScenario>("RightOfWay", go.transform);
			situations.drivingInTheOpposite = Kit.Add<DrivingInTheOppositeScenario>("DrivingInTheOpposite", go.transform);
			situations.overtaking = Kit.Add<OvertakingScenario>("Overtaking", go.transform);
			situations.noWinker = Kit.Add<NoWinkerScenario>("NoWinker", go.transform);
			situations.pedestrian = Kit.Add<PedestrianScenario>("Pedestrian", go.transform);
			return situations;
		}

		// The car configurator window: every panel and value field it reads, filled in depth.
		static CarConfigurator CityCarConfigurator()
		{
			Canvas canvas = Kit.UI<Canvas>("CarConfigurator", Kit.Prefab("CarConfiguratorPrefab").transform);
			return CityFillDeep(canvas.gameObject.AddComponent<CarConfigurator>());
		}

		// The probability panel of dangerous situations (console "show situations"), one row per situation.
		static DangerousSituationsSetup CitySituationsSetup(Transform canvas)
		{
			DangerousSituationsSetup setup = Kit.Fill(Kit.UI<DangerousSituationsSetup>("DangerousSituationsSetup", canvas));
			setup.situationSetupPrefab = CityWindow<DangerousSituationSetup>("Row", setup.backgroundPanel);
			return setup;
		}

		// The windows of the quiz, the cinema and the dangerous situations that GameplayGUI opens.
		static void CitySituationWindows(GameplayGUI gui, Transform windows)
		{
			gui.dangerousSituationWindow = CityWindow<DangerousSituationWindow>("DangerousSituationWindow", windows);
			gui.dangerousSituationWindow.continueButton.onClick.AddPersistentListener<bool>(gui.dangerousSituationWindow.CloseWindow, true);
			QuizWindow quiz = CityWindow<QuizWindow>("QuizWindow", windows);
			quiz.questionPanel = CityWindow<QuestionPanel>("QuestionPanel", quiz.transform);
			quiz.questionPanel.answerButtons = new Button[4];
			for (int i = 0; i < 4; i++)
			{
				quiz.questionPanel.answerButtons[i] = CityButton("Answer" + i, quiz.questionPanel.transform, "");
				quiz.questionPanel.answerButtons[i].onClick.AddPersistentListener<int>(quiz.questionPanel.AnswerButtonHandler, i);
			}
			gui.quizWindow = quiz;

			CinemaWindow cinema = CityWindow<CinemaWindow>("CinemaWindow", Kit.Prefab("CinemaWindowPrefab", typeof(RectTransform), typeof(Canvas)).transform);
			CityButton("Back", cinema.transform, "ZPET").onClick.AddPersistentListener(cinema.BackButtonHandler);
			CityButton("Video", cinema.moviesList.transform, "VIDEO").onClick.AddPersistentListener(cinema.VideoClickHandler);
			gui.cinemaWindowPrefab = cinema;
		}
	}
}

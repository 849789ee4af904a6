// The gameplay GUI of the game scenes: the scalable canvas (tachometer, minimap, mirrors) and the static
// canvas with the windows GameplayGUI opens, their buttons wired as the scene wires them (persistent
// listeners, so that they survive the CoreController prefab's Instantiate).
using Game.Core;
using Game.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static GameplayGUI CityGui(Transform gameplay)
		{
			GameObject go = Kit.Object("GameplayGUI", gameplay);
			GameplayGUI gui = go.AddComponent<GameplayGUI>();
			gui.scalableCanvas = Kit.UI<Canvas>("ScalableCanvas", go.transform);
			gui.staticCanvas = Kit.UI<Canvas>("StaticCanvas", go.transform);
			Transform hud = gui.scalableCanvas.transform, windows = gui.staticCanvas.transform;

			GameObject tachometer = Kit.UI("Tachometer", hud);
			Kit.Fill(tachometer.AddComponent<HUDCircularHighlighter>());
			Kit.Fill(tachometer.AddComponent<TachometerIndicators>());
			gui.tachometer = Kit.Fill(tachometer.AddComponent<Tachometer>());
			gui.minimap = CityWindow<Minimap>("Minimap", hud);
			gui.mirrors = CityWindow<Mirrors>("Mirrors", hud);
			gui.crosshair = Kit.UI("Crosshair", hud, typeof(Image));
			gui.positionLabel = Kit.UI("PositionLabel", hud);
			gui.positionText = Kit.Text("Text", gui.positionLabel.transform);

			MissionWindow mission = CityWindow<MissionWindow>("MissionWindow", windows);
			mission.acceptButton.onClick.AddPersistentListener(mission.AcceptButtonHandler);
			mission.declineButton.onClick.AddPersistentListener(mission.DeclineButtonHandler);
			gui.missionWindow = mission;
			gui.missionCompletedWindow = CityWindow<MissionCompletedWindow>("MissionCompletedWindow", windows);
			gui.missionCompletedWindow.continueButton.onClick.AddPersistentListener(gui.missionCompletedWindow.ContinueButtonHandler);
			gui.missionFailedWindow = CityWindow<MissionFailedWindow>("MissionFailedWindow", windows);
			gui.missionFailedWindow.continueButton.onClick.AddPersistentListener(gui.missionFailedWindow.ContinueButtonHandler);
			gui.missionStepConsole = CityWindow<MissionStepConsole>("MissionStepConsole", windows);
			gui.stopWatch = CityWindow<StopWatch>("StopWatch", windows);

			MenuWindow menu = CityWindow<MenuWindow>("MenuWindow", windows);
			menu.menuMap = CityWindow<MenuMap>("MenuMap", menu.transform);
			menu.firstSelectedButton.onClick.AddPersistentListener(menu.CloseWindow);
			menu.cancelMissionButton.onClick.AddPersistentListener(menu.EndMission);
			CityButton("EndGame", menu.transform, "UKONCIT HRU").onClick.AddPersistentListener(menu.EndGame);
			gui.menuWindow = menu;
			gui.menuButton = CityButton("MenuButton", hud, "MENU");
			gui.menuButton.onClick.AddPersistentListener(gui.ShowMenu);

			ViolationsConsole violations = Kit.UI<ViolationsConsole>("ViolationsConsole", windows);
			violations.messagePrefab = CityWindow<ViolationConsoleMessage>("Message", violations.transform);
			gui.violationsConsole = violations;
			gui.fineWindow = CityWindow<FineWindow>("FineWindow", windows);

			PopupMessage popup = CityWindow<PopupMessage>("PopupMessage", windows);
			popup.closeButton.onClick.AddPersistentListener(popup.Close);
			popup.yesButton.onClick.AddPersistentListener(popup.Yes);
			popup.noButton.onClick.AddPersistentListener(popup.No);
			gui.popupMessage = popup;

			CitySituationWindows(gui, windows);
			return gui;
		}

		static T CityWindow<T>(string name, Transform parent) where T : Component
		{
			return Kit.Fill(Kit.UI<T>(name, parent));
		}

		static Button CityButton(string name, Transform parent, string label)
		{
			Button b = Kit.UI<Button>(name, parent);
			b.targetGraphic = b.gameObject.AddComponent<Image>();
			Kit.Text(name + "Text", b.transform, label);
			return b;
		}
	}
}

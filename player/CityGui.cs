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
		/// <summary>
		/// Builds the gameplay GUI. HUD items go on the scalable canvas and windows on the static
		/// canvas. Each window's buttons get a label and an image through CityLabel, and a handler
		/// bound to the window that owns them.
		/// </summary>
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

			// CityWindow runs Kit.Fill before returning, so acceptButton and declineButton are
			// read only after Fill.
			MissionWindow mission = CityWindow<MissionWindow>("MissionWindow", windows, "NOVA MISE");
			CityLabel(mission.acceptButton, "PRIJMOUT").onClick.AddPersistentListener(mission.AcceptButtonHandler);
			CityLabel(mission.declineButton, "ODMITNOUT").onClick.AddPersistentListener(mission.DeclineButtonHandler);
			gui.missionWindow = mission;
			gui.missionCompletedWindow = CityWindow<MissionCompletedWindow>("MissionCompletedWindow", windows, "MISE SPLNENA");
			CityLabel(gui.missionCompletedWindow.continueButton, "POKRACOVAT").onClick.AddPersistentListener(gui.missionCompletedWindow.ContinueButtonHandler);
			gui.missionFailedWindow = CityWindow<MissionFailedWindow>("MissionFailedWindow", windows, "MISE NESPLNENA");
			CityLabel(gui.missionFailedWindow.continueButton, "POKRACOVAT").onClick.AddPersistentListener(gui.missionFailedWindow.ContinueButtonHandler);
			gui.missionStepConsole = CityWindow<MissionStepConsole>("MissionStepConsole", windows);
			gui.stopWatch = CityWindow<StopWatch>("StopWatch", windows);

			MenuWindow menu = Kit.UI<MenuWindow>("MenuWindow", windows);
			Kit.Text("Title", menu.transform, "MENU");
			// The mission's texts lie inside missionObjectives, which the window hides when no mission runs.
			menu.missionObjectives = Kit.UI("missionObjectives", menu.transform);
			// Each text field of MenuWindow is set by name through Kit.Set, and the field name is
			// also used as the text object's name.
			foreach (string text in new[] { "missionNameText", "missionDescriptionText", "rewardText", "locationText", "messageText" })
				Kit.Set(menu, text, Kit.Text(text, menu.missionObjectives.transform));
			// This file never assigns firstSelectedButton, cancelMissionButton or
			// generalObjectives, so those fields are read only after this call.
			Kit.Fill(menu);
			menu.menuMap = CityWindow<MenuMap>("MenuMap", menu.transform);
			CityLabel(menu.firstSelectedButton, "POKRACOVAT").onClick.AddPersistentListener(menu.CloseWindow);
			CityLabel(menu.cancelMissionButton, "UKONCIT MISI").onClick.AddPersistentListener(menu.EndMission);
			Kit.Text("Text", menu.generalObjectives.transform, "JEZDETE PODLE PRAVIDEL A PLNTE MISE OZNACENE NA MAPE.");
			// EndGame is made by Kit.Button with its own label, so it does not go through
			// CityLabel.
			Kit.Button("EndGame", menu.transform, "UKONCIT HRU").onClick.AddPersistentListener(menu.EndGame);
			gui.menuWindow = menu;
			// The menu button sits on the HUD canvas, while the menu window lives on the static
			// canvas. The button is bound to gui.ShowMenu.
			gui.menuButton = Kit.Button("MenuButton", hud, "MENU");
			gui.menuButton.onClick.AddPersistentListener(gui.ShowMenu);

			ViolationsConsole violations = Kit.UI<ViolationsConsole>("ViolationsConsole", windows);
			// The message prefab is created as a child of the violations console itself.
			violations.messagePrefab = CityWindow<ViolationConsoleMessage>("Message", violations.transform);
			gui.violationsConsole = violations;
			gui.fineWindow = CityWindow<FineWindow>("FineWindow", windows);

			PopupMessage popup = CityWindow<PopupMessage>("PopupMessage", windows);
			CityLabel(popup.closeButton, "OK").onClick.AddPersistentListener(popup.Close);
			CityLabel(popup.yesButton, "ANO").onClick.AddPersistentListener(popup.Yes);
			CityLabel(popup.noButton, "NE").onClick.AddPersistentListener(popup.No);
			gui.popupMessage = popup;

			// The situation windows come last and go onto the same static canvas.
			CitySituationWindows(gui, windows);
			return gui;
		}

		/// <summary>
		/// Creates a UI object carrying T and adds a Title text only when title is not null. It
		/// returns the result of Kit.Fill, so callers read the window's fields after Fill.
		/// </summary>
		static T CityWindow<T>(string name, Transform parent, string title = null) where T : Component
		{
			T window = Kit.UI<T>(name, parent);
			if (title != null)
				Kit.Text("Title", window.transform, title);
			return Kit.Fill(window);
		}

		// A label on a button that Kit.Fill made.
		static Button CityLabel(Button button, string label)
		{
			// The added Image becomes the button's target graphic, which gives the button a
			// graphic to tint on its state changes.
			button.targetGraphic = button.gameObject.AddComponent<Image>();
			Kit.Text("Text", button.transform, label);
			return button;
		}
	}
}

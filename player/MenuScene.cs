// The MainMenu scene: the menu panel with its button groups, the left panel with its subpanels, the popup,
// the profile panel and the corner buttons, wired to the MainMenu's handlers as the scene wires them.
using System;
using Game.Menu;
using Game.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static void MainMenu()
		{
			Persistent();
			Canvas canvas = Kit.Canvas();
			Transform root = canvas.transform;
			MainMenu menu = canvas.gameObject.AddComponent<MainMenu>();
			menu.canvas = canvas;
			menu.menuBackground = Kit.UI("Background", root, typeof(Image)).AddComponent<MenuBackground>();

			MenuPanel panel = Kit.UI<MenuPanel>("MenuPanel", root);
			panel.versionText = Kit.Text("Version", panel.transform);
			panel.openedPosition = new Vector2(0f, 0f);
			panel.closedPosition = new Vector2(800f, 0f);
			panel.openTime = panel.closeTime = 0.5f;
			panel.openEasingType = panel.closeEasingType = Easing.EasingType.Linear;
			panel.buttonGoups = new[]
			{
				Group(panel, "TopLevel",
					("Play", "HRAT", () => menu.OpenPlayGameMenu(true)),
					("Situations", "NEBEZPECNE SITUACE", () => menu.OpenDangerousSituations(true)),
					("Setup", "NASTAVENI", () => menu.OpenSetup(true)),
					("HowToPlay", "JAK HRAT", () => menu.OpenHowToPlay(true)),
					("About", "O HRE", () => menu.OpenAbout(true)),
					("Exit", "KONEC", () => menu.ExitGame(true))),
				Group(panel, "PlayGame",
					("Login", "PRIHLASIT SE", () => menu.OpenLogin(true)),
					("Register", "REGISTRACE", () => menu.OpenRegister(true)),
					("Guest", "HRAT JAKO HOST", () => menu.PlayGameAsGuest(true)),
					("FreeRide", "VOLNA JIZDA", () => menu.PlayFreeRideAsGuest(true)),
					("Back", "ZPET", () => menu.OpenTopLevelMenu(true))),
				Group(panel, "PlayGameNew",
					("NewGame", "NOVA HRA", () => menu.StartNewGame(true)),
					("Tutorial", "VYUKA", () => menu.PlayTutorial(true)),
					("FreeRide", "VOLNA JIZDA", () => menu.PlayFreeRide(true)),
					("Logout", "ODHLASIT", () => menu.LogoutUser(true)),
					("Back", "ZPET", () => menu.OpenTopLevelMenu(true))),
				Group(panel, "PlayGameStarted",
					("Continue", "POKRACOVAT", () => menu.ContinueGame(true)),
					("Garage", "GARAZ", () => menu.GoToGarage(true)),
					("NewGame", "NOVA HRA", () => menu.OpenYesNo(true)),
					("Tutorial", "VYUKA", () => menu.PlayTutorial(true)),
					("FreeRide", "VOLNA JIZDA", () => menu.PlayFreeRide(true)),
					("Logout", "ODHLASIT", () => menu.LogoutUser(true)),
					("Back", "ZPET", () => menu.OpenTopLevelMenu(true))),
				Group(panel, "YesNo",
					("Yes", "ANO, ZACIT ZNOVU", () => menu.ResetAndStartNewGame(true)),
					("No", "NE", () => menu.OpenPlayGameMenu(true))),
				Group(panel, "Devel",
					("DevelLogin", "DEVEL LOGIN", () => menu.DevelLogin(true)),
					("Editor", "EDITOR", () => menu.OpenEditor(true)),
					("EditorWithBuildings", "EDITOR S BUDOVAMI", () => menu.OpenEditorWithBuildings(true)),
					("Matrix", "MATRIX", () => menu.PlayMatrix(true)),
					("Back", "ZPET", () => menu.OpenTopLevelMenu(true))),
				Group(panel, "Setup",
					("Graphics", "GRAFIKA", () => menu.OpenGraphicsSetup(true)),
					("Audio", "ZVUK", () => menu.OpenAudioSetup(true)),
					("Gameplay", "HRA", () => menu.OpenGameplaySetup(true)),
					("Back", "ZPET", () => menu.OpenTopLevelMenu(true))),
			};
			menu.menuPanel = panel;
			menu.leftPanel = LeftPanel(root, menu);

			menu.loadingPanel = Kit.UI<LoadingPanel>("Loading", root);
			Kit.Text("Text", menu.loadingPanel.transform, "CEKEJTE...");
			menu.popupMessage = Popup(root);
			UserProfilePanel profile = Kit.UI<UserProfilePanel>("UserProfile", root);
			profile.notLoggedPanel = Kit.UI("NotLogged", profile.transform);
			Kit.Text("Text", profile.notLoggedPanel.transform, "NEPRIHLASEN");
			profile.loggedPanel = Kit.UI("Logged", profile.transform);
			profile.emailText = Kit.Text("Email", profile.loggedPanel.transform);
			profile.accoutText = Kit.Text("Account", profile.loggedPanel.transform);
			menu.userProfilePanel = profile;
			menu.develButton = Kit.Button("DevelButton", root, "DEVEL", () => menu.OpenDevel(true));
			menu.newVersionButton = Kit.Button("NewVersionButton", root, "NOVA VERZE", () => menu.GetNewVersion(true));
			menu.reportBugButton = Kit.Button("ReportBugButton", root, "NAHLASIT CHYBU", () => menu.ReportBug(true));
		}

		static MenuPanelButtonsGroup Group(MenuPanel panel, string name, params (string name, string label, UnityAction click)[] buttons)
		{
			GameObject go = Kit.UI(name, panel.transform);
			AnimatedMenuButtons animated = go.AddComponent<AnimatedMenuButtons>();
			animated.shift = 300f;
			animated.openTime = 0.3f;
			animated.openDelay = 0.05f;
			animated.closeTime = 0.2f;
			animated.closeDelay = 0.03f;
			animated.buttons = new AnimatedMenuButton[buttons.Length];
			MenuPanelButtonsGroup group = go.AddComponent<MenuPanelButtonsGroup>();
			for (int i = 0; i < buttons.Length; i++)
			{
				Button b = Kit.Button(buttons[i].name, go.transform, buttons[i].label, buttons[i].click);
				b.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -60f * i);
				animated.buttons[i] = b.gameObject.AddComponent<AnimatedMenuButton>();
				if (i == 0)
					group.defaultFocusedButton = b;
			}
			return group;
		}

		static T Subpanel<T>(Transform parent, string name, params (string name, string label, UnityAction click)[] buttons) where T : LeftSubpanel
		{
			T sub = Kit.UI<T>(name, parent);
			foreach ((string n, string label, UnityAction click) in buttons)
			{
				Button b = Kit.Button(n, sub.transform, label, click);
				if (sub.defaultFocusedObject == null)
					sub.defaultFocusedObject = b.gameObject;
			}
			return sub;
		}

		static CheckboxButton Checkbox(string name, Transform parent, string label, UnityAction<bool> changed)
		{
			CheckboxButton box = Kit.UI<CheckboxButton>(name, parent);
			Kit.UI<Image>("Box", box.transform).sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
			Kit.Text("Label", box.transform, label);
			Kit.Set(box, "m_OnSprite", Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero));
			box.OnCheckboxSelected.AddListener(changed);
			return box;
		}

		static LeftPanel LeftPanel(Transform root, MainMenu menu)
		{
			LeftPanel left = Kit.UI<LeftPanel>("LeftPanel", root);
			left.openedPosition = Vector2.zero;
			left.closedPosition = new Vector2(-800f, 0f);
			left.openTime = left.closeTime = 0.5f;
			Transform t = left.transform;

			left.aboutPanel = Subpanel<LeftSubpanel>(t, "About", ("Back", "ZPET", () => menu.OpenTopLevelMenu(true)));
			Kit.Text("Text", left.aboutPanel.transform, "AUTOSKOLA - SIMULATOR RIZENI V MESTSKEM PROVOZU");
			left.howToPlayPanel = Subpanel<LeftSubpanel>(t, "HowToPlay", ("Back", "ZPET", () => menu.OpenTopLevelMenu(true)));
			Kit.Text("Text", left.howToPlayPanel.transform, "SIPKY NEBO WASD: RIZENI, MEZERNIK: RUCNI BRZDA, Q/E: BLINKRY, C: KAMERA, ESC: MENU");

			LeftLoginPanel login = Kit.UI<LeftLoginPanel>("Login", t);
			login.emailInput = Kit.Input("Email", login.transform);
			login.passwordInput = Kit.Input("Password", login.transform, true);
			login.defaultFocusedObject = login.emailInput.gameObject;
			Kit.Button("Login", login.transform, "PRIHLASIT", login.Login);
			Kit.Button("ForgotPassword", login.transform, "ZAPOMENUTE HESLO", () => menu.OpenForgotPassword(true));
			Kit.Button("Back", login.transform, "ZPET", () => menu.OpenPlayGameMenu(true));
			left.loginPanel = login;

			LeftRegisterPanel register = Kit.UI<LeftRegisterPanel>("Register", t);
			register.emailInput = Kit.Input("Email", register.transform);
			register.passwordInput = Kit.Input("Password", register.transform, true);
			register.defaultFocusedObject = register.emailInput.gameObject;
			register.gdprCheckbox = Checkbox("Gdpr", register.transform, "SOUHLASIM SE ZPRACOVANIM OSOBNICH UDAJU", register.GDPRCheckBoxChangeHandler);
			Kit.Button("GdprMoreInfo", register.transform, "VICE INFORMACI", register.GDPRMoreInfoButtonClickHandler);
			register.registerButton = Kit.Button("Register", register.transform, "REGISTROVAT", register.Register);
			Kit.Button("Back", register.transform, "ZPET", () => menu.OpenPlayGameMenu(true));
			left.registerPanel = register;

			LeftForgotPasswordPanel forgot = Kit.UI<LeftForgotPasswordPanel>("ForgotPassword", t);
			forgot.emailInput = Kit.Input("Email", forgot.transform);
			forgot.defaultFocusedObject = forgot.emailInput.gameObject;
			Kit.Button("Reset", forgot.transform, "OBNOVIT HESLO", forgot.ResetPassword);
			Kit.Button("Back", forgot.transform, "ZPET", () => menu.OpenLogin(true));
			left.forgotPasswordPanel = forgot;

			left.dangerousSituationsPanel = Subpanel<LeftSubpanel>(t, "DangerousSituations",
				("CloseDistance", "MALY ODSTUP", () => menu.OpenSituationCloseDistance(true)),
				("RightOfWay", "PREDNOST V JIZDE", () => menu.OpenSituationRightOfWay(true)),
				("DrivingInTheOpposite", "JIZDA V PROTISMERU", () => menu.OpenSituationDrivingInTheOpposite(true)),
				("Overtaking", "PREDJIZDENI", () => menu.OpenSituationOvertaking(true)),
				("NoWinker", "BEZ BLINKRU", () => menu.OpenSituationNoWinker(true)),
				("Pedestrian", "CHODEC", () => menu.OpenSituationPedestrian(true)),
				("Back", "ZPET", () => menu.OpenTopLevelMenu(true)));

			LeftGraphicsSetupPanel graphics = Kit.UI<LeftGraphicsSetupPanel>("GraphicsSetup", t);
			graphics.selectorTransform = Kit.UI("Selector", graphics.transform).GetComponent<RectTransform>();
			for (int i = 0; i < QualitySettings.names.Length; i++)
			{
				int level = i;
				Button b = Kit.Button("Level" + i, graphics.transform, QualitySettings.names[i].ToUpperInvariant(), () => graphics.SetLevel(level));
				if (i == 0)
					graphics.defaultFocusedObject = b.gameObject;
			}
			graphics.shadowsCheckbox = Checkbox("Shadows", graphics.transform, "STINY", graphics.SetShadows);
			graphics.farClippingText = Kit.Text("FarClipping", graphics.transform);
			graphics.farClippingSlider = Kit.Slider("FarClippingSlider", graphics.transform, 0f, 950f, graphics.SetSlider);
			graphics.farClippingSlider.wholeNumbers = true;
			graphics.farClippingSlider.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -200f);
			graphics.farClippingSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 20f);
			Kit.Button("Back", graphics.transform, "ZPET", () => menu.OpenSetup(true));
			left.graphicsSetupPanel = graphics;

			LeftAudioSetupPanel audio = Kit.UI<LeftAudioSetupPanel>("AudioSetup", t);
			audio.musicCheckbox = Checkbox("Music", audio.transform, "HUDBA", audio.SetMusic);
			audio.soundsCheckbox = Checkbox("Sounds", audio.transform, "ZVUKY", audio.SetSounds);
			audio.defaultFocusedObject = audio.musicCheckbox.gameObject;
			Kit.Button("Back", audio.transform, "ZPET", () => menu.OpenSetup(true));
			left.audioSetupPanel = audio;

			left.gameplaySetupPanel = Subpanel<LeftGameplaySetupPanel>(t, "GameplaySetup", ("Back", "ZPET", () => menu.OpenSetup(true)));
			return left;
		}

		static PopupMessage Popup(Transform root)
		{
			PopupMessage popup = Kit.UI<PopupMessage>("Popup", root);
			popup.titleText = Kit.Text("Title", popup.transform);
			popup.messageText = Kit.Text("Message", popup.transform);
			popup.closeButton = Kit.Button("Close", popup.transform, "OK", popup.Close);
			popup.yesButton = Kit.Button("Yes", popup.transform, "ANO", popup.Yes);
			popup.noButton = Kit.Button("No", popup.transform, "NE", popup.No);
			return popup;
		}
	}
}

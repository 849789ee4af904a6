/*
 * Runs the main menu scene. Button handlers route pages to one of two sliding panels and run
 * account actions through UserManager behind a loading panel and popups. Game modes start by
 * fading the background, presetting CoreControllerProxy and, one second later, handing a scene
 * name to Loader. Actions that must wait for a panel to close keep their input in the email and
 * password fields, then call the matching Do method by name after the panel's closeTime. Once the
 * user is logged in, the server is asked for a newer version and for online missions, each guarded
 * by a static flag.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Easing;
using Game.Core;
using Game.User;
using Game.Server;
using Version = Game.Core.Version;

namespace Game.Menu
{
	/// <summary>
	/// Main menu.
	/// </summary>
	public class MainMenu : MonoBehaviour
	{
		/// <summary>
		/// RepositionCanvas rescales this every frame, between 0.4 and 0.7.
		/// </summary>
		public Canvas canvas;
		
		public MenuPanel menuPanel;
		public LeftPanel leftPanel;
		public LoadingPanel loadingPanel;
		public PopupMessage popupMessage;
		public UserProfilePanel userProfilePanel;
		public MenuBackground menuBackground;
		public Button develButton;
		public Button newVersionButton;
		public Button reportBugButton;
		
		// registration / login / password
		
		private string email;
		/// <summary>
		/// Together with email, this carries the user's input from a public call to the Do method
		/// that Invoke runs later, since Invoke cannot pass arguments.
		/// </summary>
		private string password;
		
		// new version
		
		public static bool NewVersionTested = false;
		/// <summary>
		/// Static, like the other version fields, so the result of an earlier check survives a
		/// return to this scene and Awake can show the button at once.
		/// </summary>
		public static bool NewVersionAvailable;
		/// <summary>
		/// Set only from a successful version reply; GetNewVersion reads it for the message and the
		/// download link.
		/// </summary>
		public static VersionInfo AvailableVersion;
		/// <summary>
		/// Non-null only while the version request is pending; its callback or
		/// ReleaseNewVersionProxyServer clears it.
		/// </summary>
		private ProxyServer newVersionProxyServer;
		
		// new missions
		
		private ProxyServer newMissionsProxyServer;
		
		private float canvasScaleMaxScreenWidth = 1400.0f;
		private float canvasScaleMinScreenWidth = 700.0f;
		private float canvasMaxScaleFactor = 0.7f;
		private float canvasMinScaleFactor = 0.4f;
		
		#region Interface
		
		/// <summary>
		/// A wrapper with no parameters, so Start can reach OpenTopLevelMenu through Invoke, which
		/// calls methods by name without arguments.
		/// </summary>
		public void OpenTopLevelMenu2()
		{
			OpenTopLevelMenu(false);
		}
		
		public void OpenTopLevelMenu(bool playClick = false)
		{
			OpenMenu(MenuType.TopLevel, playClick);
		}
		
		public void OpenPlayGameMenu(bool playClick = false)
		{
			OpenMenu(MenuType.PlayGame, playClick);
		}
		
		public void OpenLogin(bool playClick = false)
		{
			OpenMenu(MenuType.Login, playClick);
		}
		
		public void OpenRegister(bool playClick = false)
		{
			OpenMenu(MenuType.Register, playClick);
		}
		
		public void OpenForgotPassword(bool playClick = false)
		{
			OpenMenu(MenuType.ForgotPassword, playClick);
		}
		
		public void OpenAbout(bool playClick = false)
		{
			OpenMenu(MenuType.About, playClick);
		}
		
		public void OpenHowToPlay(bool playClick = false)
		{
			OpenMenu(MenuType.HowToPlay, playClick);
		}
		
		public void OpenDangerousSituations(bool playClick = false)
		{
			OpenMenu(MenuType.DangerousSituations, playClick);
		}
		
		public void OpenSetup(bool playClick = false)
		{
			OpenMenu(MenuType.Setup, playClick);
		}
		
		public void OpenYesNo(bool playClick = false)
		{
			OpenMenu(MenuType.YesNo, playClick);
		}
		
		public void OpenDevel(bool playClick = false)
		{
			OpenMenu(MenuType.Devel, playClick);
		}
		
		public void OpenGraphicsSetup(bool playClick = false)
		{
			OpenMenu(MenuType.GraphicsSetup, playClick);
		}
		
		public void OpenAudioSetup(bool playClick = false)
		{
			OpenMenu(MenuType.AudioSetup, playClick);
		}
		
		public void OpenGameplaySetup(bool playClick = false)
		{
			OpenMenu(MenuType.GameplaySetup, playClick);
		}
		
		public void OpenSituationCloseDistance(bool playClick = false)
		{
			OpenSituation(DangerousSituationType.CloseDistance, playClick);
		}
		
		public void OpenSituationRightOfWay(bool playClick = false)
		{
			OpenSituation(DangerousSituationType.RightOfWay, playClick);
		}
		
		public void OpenSituationDrivingInTheOpposite(bool playClick = false)
		{
			OpenSituation(DangerousSituationType.DrivingInTheOpposite, playClick);
		}
		
		public void OpenSituationOvertaking(bool playClick = false)
		{
			OpenSituation(DangerousSituationType.Overtaking, playClick);
		}
		
		public void OpenSituationNoWinker(bool playClick = false)
		{
			OpenSituation(DangerousSituationType.NoWinker, playClick);
		}
		
		public void OpenSituationPedestrian(bool playClick = false)
		{
			OpenSituation(DangerousSituationType.Pedestrian, playClick);
		}
		
		/// <summary>
		/// Closes the left panel and fades the background out over one second, then loads the city
		/// after that same second with the chosen situation preset.
		/// </summary>
		public void OpenSituation(DangerousSituationType situationType, bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			leftPanel.Close();
			menuBackground.FadeOut(1.0f);
			CoreControllerProxy.PresetAsSituations(situationType);
			Invoke("LoadCity", 1.0f);
		}
		
		/// <summary>
		/// Login, account, info and setup pages go to leftPanel; every other page goes to
		/// menuPanel. The target panel is moved last among its siblings so it draws on top. If the
		/// other panel is open, it is closed and the target opens after the target panel's own
		/// closeTime. For example, OpenLogin while menuPanel is open closes menuPanel and opens
		/// Login after leftPanel.closeTime.
		/// </summary>
		public void OpenMenu(MenuType menuType, bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			if(menuType == MenuType.Login || 
				menuType == MenuType.Register || 
				menuType == MenuType.ForgotPassword ||
				menuType == MenuType.DangerousSituations ||
				menuType == MenuType.About || 
				menuType == MenuType.HowToPlay ||
			   	menuType == MenuType.GraphicsSetup ||
				menuType == MenuType.AudioSetup ||
				menuType == MenuType.GameplaySetup)
			{
				leftPanel.transform.SetAsLastSibling();
				
				if(menuPanel.Opened)
				{
					menuPanel.Close();
					leftPanel.OpenDelayed(menuType, leftPanel.closeTime);
				}
				else
				{
					leftPanel.Open(menuType);
				}
			}
			else
			{
				menuPanel.transform.SetAsLastSibling();
				
				if(leftPanel.Opened)
				{
					leftPanel.Close();
					menuPanel.OpenDelayed(menuType, menuPanel.closeTime);
				}
				else
				{
					menuPanel.Open(menuType);
				}
			}
		}
		
		/// <summary>
		/// Hides the menu panel while the yes/no popup is up and shows it again on either answer.
		/// On yes it opens a mailto link built from the configured address and subject, with a body
		/// holding the platform and version.
		/// </summary>
		public void ReportBug(bool playClick)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			string title = Locale.GetString("ReportBug.Title");
			string message = Locale.GetString("ReportBug.Message");
			
			menuPanel.gameObject.SetActive(false);
			popupMessage.ShowYesNo(title, message, delegate(bool yes) 
			{
				menuPanel.gameObject.SetActive(true);
				
				if(yes)
				{
					// Uses the RuntimePlatform name, shortened to Win or OSX for the Windows and
					// macOS standalone players.
					string platform = Application.platform.ToString();
					if(Application.platform == RuntimePlatform.WindowsPlayer)
					{
						platform = "Win";
					}
					
					if(Application.platform == RuntimePlatform.OSXPlayer)
					{
						platform = "OSX";
					}
					
					string email = Config.GetString("ReportBug.Email");
					string subject = Config.GetString("ReportBug.Subject");
					string body = "Verze: " + platform + " " + Version.AsString;
					
					// EscapeURL encodes spaces as '+', which mailto links do not read as spaces,
					// so each '+' is turned into %20. For example, "Bug report" becomes
					// "Bug%20report".
					email = WWW.EscapeURL(email).Replace("+","%20");
					subject = WWW.EscapeURL(subject).Replace("+","%20");
					body = WWW.EscapeURL(body).Replace("+","%20");
					
					string url = "mailto:" + email + "?subject=" + subject + "&body=" + body;
					
					Application.OpenURL(url);
				}
			});
		}
		
		/// <summary>
		/// Quits after one second so the close animation and the background fade run first.
		/// </summary>
		public void ExitGame(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			Invoke("QuitApplication", 1.0f);
		}
		
		public void ResetAndStartNewGame(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			// Resets the stored profile, then takes the same path as a new game.
			UserManager.Instance.ResetProfileAsNewGame();
			StartNewGame();
		}
		
		/// <summary>
		/// Follows the same steps as the other start methods: close the menu, fade out for one
		/// second, preset the mode, then load the scene by name after that second.
		/// </summary>
		public void GoToGarage(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsGameplay();
			Invoke("LoadGarage", 1.0f);
		}
		
		public void ContinueGame(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsGameplay();
			Invoke("LoadCity", 1.0f);
		}
		
		public void PlayGameAsGuest(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsGameplay();
			
			Invoke("LoadGarage", 1.0f);
		}
		
		public void PlayFreeRideAsGuest(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsFreeRide();
			
			Invoke("LoadGarage", 1.0f);
		}
		
		public void StartNewGame(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsGameplay();
			
			Invoke("LoadGarage", 1.0f);
		}
		
		public void OpenEditor(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsEditor();
			
			Invoke("LoadCity", 1.0f);
		}
		
		public void OpenEditorWithBuildings(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsEditorWithBuildings();
			
			Invoke("LoadCity", 1.0f);
		}
		
		public void PlayFreeRide(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsFreeRide();
			
			Invoke("LoadGarage", 1.0f);
		}
		
		public void PlayTutorial(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsTutorial();
			
			Invoke("LoadTutorial", 1.0f);
		}
		
		public void PlayMatrix(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			menuPanel.Close();
			menuBackground.FadeOut(1.0f);
			
			CoreControllerProxy.PresetAsMatrix();
			
			Invoke("LoadMatrix", 1.0f);
		}
		
		/// <summary>
		/// If the left panel is open, the request starts only after its close animation; otherwise
		/// it starts at once.
		/// </summary>
		public void ResetPassword(string email)
		{
			this.email = email;
			
			if(leftPanel.Opened)
			{
				leftPanel.Close();
				Invoke("DoResetPassword", leftPanel.closeTime);
			}
			else
			{
				DoResetPassword();
			}
		}
		
		public void RegisterUser(string email, string password)
		{
			this.email = email;
			this.password = password;
			
			if(leftPanel.Opened)
			{
				leftPanel.Close();
				Invoke("DoRegisterUser", leftPanel.closeTime);
			}
			else
			{
				DoRegisterUser();
			}
		}
		
		public void LoginUser(string email, string password)
		{
			this.email = email;
			this.password = password;
			
			if(leftPanel.Opened)
			{
				leftPanel.Close();
				Invoke("DoLoginUser", leftPanel.closeTime);
			}
			else
			{
				DoLoginUser();
			}
		}
		
		/// <summary>
		/// Waits for the menu panel to finish closing before logging out, so the top-level menu
		/// reopens only after the change.
		/// </summary>
		public void LogoutUser(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			if(menuPanel.Opened)
			{
				menuPanel.Close();
				Invoke("DoLogoutUser", menuPanel.closeTime);
			}
			else
			{
				DoLogoutUser();
			}
		}
		
		public void GetNewVersion(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			string title = Locale.GetString("NewVersionAvailable.Title");
			string message = Locale.GetString("NewVersionAvailable.Message");
			// Builds the number as Major.Minor.Patch, for example 1.4.2, and puts it into the
			// localized message at {0}.
			string version = AvailableVersion.Major + "." + AvailableVersion.Minor + "." + AvailableVersion.Patch;
			string finalMessage = string.Format(message, version);
			
			menuPanel.gameObject.SetActive(false);
			popupMessage.ShowYesNo(title, finalMessage, delegate(bool yes) 
			{
				menuPanel.gameObject.SetActive(true);
				
				if(yes)
				{
					Application.OpenURL(AvailableVersion.Url);
				}
			});
		}
		
		public void DevelLogin(bool playClick = false)
		{
			if(playClick)
			{
				AudioController.PlayClick();
			}
			
			if(menuPanel.Opened)
			{
				menuPanel.Close();
				Invoke("DoDevelLogin", menuPanel.closeTime);
			}
			else
			{
				DoDevelLogin();
			}
		}
		
		#endregion
		
		#region Login
		
		/// <summary>
		/// The loading panel covers the request and is hidden in the callback before any popup. On
		/// success, the stored email on the forgot-password panel and the password on the login
		/// panel are cleared, and the popup leads back to Login. On failure, the error text is
		/// looked up as "UserError." plus the ServerError name, and the popup leads back to Forgot
		/// Password.
		/// </summary>
		private void DoResetPassword()
		{
			loadingPanel.gameObject.SetActive(true);
			UserManager.Instance.ResetPassword(email, delegate(bool success, ServerError error) 
			{
				loadingPanel.gameObject.SetActive(false);
				
				if(success)
				{
					LeftForgotPasswordPanel.email = string.Empty;
					LeftLoginPanel.password = string.Empty;
					
					string title = Locale.GetString("PasswordReset.Success.Title");
					string message = Locale.GetString("PasswordReset.Success.Message");
					
					popupMessage.ShowMessage(title, message, delegate() 
					{
						OpenLogin();
					});
				}
				else
				{
					string title = Locale.GetString("PopupMessege.Title.Error");
					string message = Locale.GetString("UserError." + error.ToString());
					
					popupMessage.ShowMessage(title, message, delegate() 
					{
						OpenForgotPassword();
					});
				}
			});
		}
		
		/// <summary>
		/// Follows the same pattern as the password reset. After a successful registration, the
		/// popup opens the top-level menu and schedules the version and missions checks one second
		/// later.
		/// </summary>
		private void DoRegisterUser()
		{
			loadingPanel.gameObject.SetActive(true);
			UserManager.Instance.RegisterUser(email, password, delegate(bool success, ServerError error) 
			{
				loadingPanel.gameObject.SetActive(false);
				
				if(success)
				{
					LeftRegisterPanel.email = string.Empty;
					LeftRegisterPanel.password = string.Empty;
					
					string title = Locale.GetString("UserRegistration.Success.Title");
					string message = Locale.GetString("UserRegistration.Success.Message");
					
					popupMessage.ShowMessage(title, message, delegate() 
					{
						OpenTopLevelMenu();
						Invoke("CheckForNewVersion", 1.0f);
						Invoke("CheckForNewMissions", 1.0f);
					});
				}
				else
				{
					string title = Locale.GetString("PopupMessege.Title.Error");
					string message = Locale.GetString("UserError." + error.ToString());
					
					popupMessage.ShowMessage(title, message, delegate() 
					{
						OpenRegister();
					});
				}
			});
		}
		
		/// <summary>
		/// On success there is no popup: the login fields are cleared, the top-level menu opens and
		/// the server checks are scheduled after one second. On failure an error popup leads back
		/// to the login page.
		/// </summary>
		private void DoLoginUser()
		{
			loadingPanel.gameObject.SetActive(true);
			UserManager.Instance.LoginUser(email, password, delegate(bool success, ServerError error) 
			{
				loadingPanel.gameObject.SetActive(false);
				
				if(success)
				{
					LeftLoginPanel.email = string.Empty;
					LeftLoginPanel.password = string.Empty;
					
					OpenTopLevelMenu();
				
					Invoke("CheckForNewVersion", 1.0f);
					Invoke("CheckForNewMissions", 1.0f);
				}
				else
				{
					string title = Locale.GetString("PopupMessege.Title.Error");
					string message = Locale.GetString("UserError." + error.ToString());
					
					popupMessage.ShowMessage(title, message, delegate() 
					{
						OpenLogin();
					});
				}
			});
		}
		
		/// <summary>
		/// The user state changes and the menu panel's easing is reset before the top-level menu is
		/// reopened.
		/// </summary>
		private void DoLogoutUser()
		{
			UserManager.Instance.LogoutUser();
			menuPanel.ForceResetEasing();
			
			OpenTopLevelMenu();
		}
		
		private void DoDevelLogin()
		{
			UserManager.Instance.DevelLogin();
			menuPanel.ForceResetEasing();
			
			OpenTopLevelMenu();
		}
		
		#endregion
		
		#region MonoBehaviour functions
		
		private void Update()
		{
			RepositionCanvas();
			UpdateReportBugButton();
		}
		
		/// <summary>
		/// Sets the starting visibility of every panel. The new-version button follows the static
		/// flag from an earlier check in this run. The devel button sits at y 90 when that button
		/// is shown and at 40 otherwise, the same two positions used after a version check.
		/// </summary>
		private void Awake()
		{	
			CursorController.Type = CursorType.Visible;
			
			menuPanel.gameObject.SetActive(true);
			leftPanel.gameObject.SetActive(true);
			loadingPanel.gameObject.SetActive(false);
			popupMessage.gameObject.SetActive(false);
			userProfilePanel.gameObject.SetActive(true);
			develButton.gameObject.SetActive(Version.IsDevel);
			newVersionButton.gameObject.SetActive(NewVersionAvailable);
			
			if(NewVersionAvailable)
			{
				develButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20.0f, 90.0f);
			}
			else
			{
				develButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20.0f, 40.0f);
			}
			
			popupMessage.closeType = PopupMessage.CloseType.Deactivate;
		}
		
		/// <summary>
		/// Applies only in beta builds: the button shows while the menu panel is active and is
		/// either open or anchored at an x below 100.
		/// </summary>
		private void UpdateReportBugButton()
		{
			if(!Version.IsBeta)
			{
				return;
			}
			
			bool left = menuPanel.GetComponent<RectTransform>().anchoredPosition.x < 100.0f;
			reportBugButton.gameObject.SetActive(menuPanel.gameObject.activeSelf && (menuPanel.Opened || left));
		}
		
		/// <summary>
		/// Each scene change first cancels and drops any pending server request, then loads through
		/// Loader with the loader kept.
		/// </summary>
		private void LoadCity()
		{
			ReleaseNewVersionProxyServer();
			ReleaseNewMissionsProxyServer();
			Loader.LoadLevel("city-v-03", true);
		}
		
		private void LoadGarage()
		{
			ReleaseNewVersionProxyServer();
			ReleaseNewMissionsProxyServer();
			Loader.LoadLevel("Garage", true);
		}
		
		private void LoadMatrix()
		{
			ReleaseNewVersionProxyServer();
			ReleaseNewMissionsProxyServer();
			Loader.LoadLevel("Matrix", true);
		}
		
		private void LoadTutorial()
		{
			ReleaseNewVersionProxyServer();
			ReleaseNewMissionsProxyServer();
			Loader.LoadLevel("Tutorial", true);
		}
		
		/// <summary>
		/// Music and a one-second fade start first. The top-level menu opens after half a second,
		/// and for a logged-in user the server checks follow after two seconds.
		/// </summary>
		private void Start()
		{
			AudioController.PlayMusic();
			menuBackground.FadeIn(1.0f);
			
			Invoke("OpenTopLevelMenu2", 0.5f);
			
			UserProfile userProfile = UserManager.Instance.UserProfile;
			if(userProfile.LoggedIn)
			{
				Invoke("CheckForNewVersion", 2.0f);
				Invoke("CheckForNewMissions", 2.0f);
			}
		}
		
		#endregion
		
		#region Canvas
		
		private void RepositionCanvas()
		{
			float scaleFactor = canvasMaxScaleFactor;
			
			if(Screen.width < canvasScaleMaxScreenWidth)
			{
				// Uses the same linear scaling as the loader scenes but is capped at 0.7. At 1050
				// px the change is 350 × 0.3 / 700 = 0.15, giving 0.55; at 700 px or below the
				// result is 0.4.
				float sFactor = (canvasMaxScaleFactor - canvasMinScaleFactor) / (canvasScaleMaxScreenWidth - canvasScaleMinScreenWidth);
				float change = (canvasScaleMaxScreenWidth - Screen.width) * sFactor;
				scaleFactor = canvasMaxScaleFactor - change;
				if(scaleFactor < canvasMinScaleFactor)
				{
					scaleFactor = canvasMinScaleFactor;
				}
			}
			canvas.scaleFactor = scaleFactor;
		}
		
		#endregion
		
		#region Quit
		
		/// <summary>
		/// Pending server requests are cancelled before quitting.
		/// </summary>
		private void QuitApplication()
		{
			ReleaseNewVersionProxyServer();
			ReleaseNewMissionsProxyServer();
			Application.Quit();
		}
		
		#endregion
		
		#region NewVersion
		
		private void ReleaseNewVersionProxyServer()
		{
			if(newVersionProxyServer != null)
			{
				newVersionProxyServer.Cancel();
				newVersionProxyServer = null;
			}
		}
		
		private void ReleaseNewMissionsProxyServer()
		{
			if(newMissionsProxyServer != null)
			{
				newMissionsProxyServer.Cancel();
				newMissionsProxyServer = null;
			}
		}
		
		/// <summary>
		/// Skipped when the build has no version info or a check has already run. The tested flag
		/// is set on any reply, so this method does not retry a failed request. On success, the
		/// button and the devel button position follow whether this build's version is lower than
		/// the server's.
		/// </summary>
		private void CheckForNewVersion()
		{
			if(!Version.HasVersion)
			{
				return;
			}
			
			if(NewVersionTested)
			{
				return;
			}
			
			newVersionProxyServer = new ProxyServer(10.0f);
			newVersionProxyServer.Version(Version.Major, Version.Minor, Version.Patch, delegate(bool success, ServerError error, ResponseData responseData) 
			{
				NewVersionTested = true;
				if(success)
				{
					AvailableVersion = responseData.VersionInfo;
					
					NewVersionAvailable = Version.IsLowerThan(AvailableVersion.Major, AvailableVersion.Minor, AvailableVersion.Patch);
					newVersionButton.gameObject.SetActive(NewVersionAvailable);
					
					if(NewVersionAvailable)
					{
						develButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20.0f, 90.0f);
					}
					else
					{
						develButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20.0f, 40.0f);
					}
				}
				
				newVersionProxyServer = null;
			});
		}
		
		#endregion
		
		#region NewMissions
		
		/// <summary>
		/// Runs only while MissionController's tested flag is unset. That flag is set on any reply,
		/// and the server's missions are stored only on success.
		/// </summary>
		private void CheckForNewMissions()
		{
			if(MissionController.NewMissionsTested)
			{
				return;
			}
			
			newMissionsProxyServer = new ProxyServer(10.0f);
			newMissionsProxyServer.Missions(delegate(bool success, ServerError error, ResponseData responseData) 
			{
				MissionController.NewMissionsTested = true;
				
				if(success)
				{
					MissionController.OnlineMissions = responseData.Missions;
				}
				
				newMissionsProxyServer = null;
			});
		}
		
		#endregion
	}
}

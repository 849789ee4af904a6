// The start, the main menu and its settings, accounts, the version check, online missions and the
// bug report, driven through the menu as a user drives it, against the server stand-in.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Game.Core;
using Game.Menu;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuTests : IClassFixture<ServerFixture>
	{
		readonly ServerFixture server;

		public MenuTests(ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>
		/// Error popups show the locale strings under the UserError prefix, so the tests compare
		/// against the loaded language instead of fixed text.
		/// </summary>
		static string Error(string name)
		{
			return Locale.GetString("UserError." + name);
		}

		static void OpenLeft(string group, string button)
		{
			// The button path includes its submenu, for example PlayGame/Login for the play menu
			// seen while logged out.
			Play.Do("click Canvas/MenuPanel/TopLevel/" + group, "wait 1.5", "click Canvas/MenuPanel/" + button, "wait 1.5");
		}

		static void Register(string email, string password)
		{
			OpenLeft("Play", "PlayGame/Register");
			// Clicking Gdpr ticks the agreement box, which registration needs.
			Play.Do("type Canvas/LeftPanel/Register/Email " + email, "type Canvas/LeftPanel/Register/Password " + password,
				"click Canvas/LeftPanel/Register/Gdpr", "click Canvas/LeftPanel/Register/Register", "wait 2");
		}

		static void Login(string email, string password)
		{
			OpenLeft("Play", "PlayGame/Login");
			Play.Do("type Canvas/LeftPanel/Login/Email " + email, "type Canvas/LeftPanel/Login/Password " + password,
				"click Canvas/LeftPanel/Login/Login", "wait 2");
		}

		[Fact]
		public void StartLoadsTheDataAndOpensTheMenuWithItsVersion()
		{
			Play.Start(server.Port);
			// The Bootloader scene loads the data and then opens MainMenu.
			Play.Do("wait 5");
			Assert.Equal("MainMenu", Engine.LoadedScene);
			Play.Shows("v0.9.2 (17)");
			Play.Shows("TopLevel/Play/PlayText: HRAT");
			// Missions and pedestrian areas must already be preloaded by the time the menu opens.
			Assert.True(MissionController.HasPreloadedMissions);
			Assert.True(Game.TrafficSimulator.PedestrianAreasController.HasPreloadedAsset);
			// The login URL must be read from the config rather than left as its bracketed key.
			Assert.NotEqual("[Server.LoginUrl]", Config.GetString("Server.LoginUrl"));
		}

		[Fact]
		public void SettingsAreStoredAndReadBackOnTheNextStart()
		{
			Play.Start(server.Port);
			Play.Do("wait 5");
			OpenLeft("Setup", "Setup/Audio");
			// Clicking Music and Shadows turns each off, and Level3 sets quality level 3, all
			// checked after the restart.
			Play.Do("click Canvas/LeftPanel/AudioSetup/Music", "click Canvas/MenuPanel/Setup/Graphics", "wait 1.5",
				"click Canvas/LeftPanel/GraphicsSetup/Level3", "click Canvas/LeftPanel/GraphicsSetup/Shadows");
			// The far-clip slider dragged from its left part to 250 of its 0-950 (x 543-737 at y 230).
			Play.Do("mouse 560 230", "press Mouse0", "mouse 594 230", "release Mouse0");
			Play.Shows("DOHLED KAMERY: 300 m");

			// The restart reuses the first run's data folder, so only the settings stored there
			// can make the checks below pass.
			Play.Start(server.Port, data: Player.Host.DataFolder);
			Play.Do("wait 5");
			Assert.False(Settings.Music);
			Assert.False(Settings.Shadows);
			Assert.Equal(300f, Settings.FarClipPlane);
			Assert.Equal(3, QualitySettings.GetQualityLevel());
			OpenLeft("Setup", "Setup/Graphics");
			Play.Shows("DOHLED KAMERY: 300 m");

			// Leaving through both Back buttons and then Exit requests the application to quit.
			Play.Do("click Canvas/LeftPanel/GraphicsSetup/Back", "wait 1.5", "click Canvas/MenuPanel/Setup/Back", "wait 1.5",
				"click Canvas/MenuPanel/TopLevel/Exit", "wait 1.5");
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void AUserRegistersLogsOutLogsInAndIsLoggedInOnTheNextStart()
		{
			Play.Start(server.Port);
			Play.Do("wait 5");
			Register("eva@example.com", "heslo1");
			Play.Shows(Locale.GetString("UserRegistration.Success.Title"));
			Play.Do("click Canvas/Popup/Close", "wait 1");
			Play.Shows("Logged/Email: eva@example.com");
			Play.Shows("Logged/Account: 0,-");

			// While logged in, the play menu is PlayGameNew, which holds Logout.
			Play.Do("click Canvas/MenuPanel/TopLevel/Play", "wait 1.5", "click Canvas/MenuPanel/PlayGameNew/Logout", "wait 2");
			Play.Shows("NotLogged/Text: NEPRIHLASEN");
			Login("eva@example.com", "heslo1");
			Play.Shows("Logged/Email: eva@example.com");

			// Reusing the data folder on the restart keeps the login.
			Play.Start(server.Port, data: Player.Host.DataFolder);
			Play.Do("wait 5");
			Play.Shows("Logged/Email: eva@example.com");
		}

		[Fact]
		public void AForgottenPasswordIsResetAndTheNewOneLogsIn()
		{
			Play.Start(server.Port);
			Play.Do("wait 5");
			Register("petr@example.com", "stare");
			Play.Do("click Canvas/Popup/Close", "wait 1", "click Canvas/MenuPanel/TopLevel/Play", "wait 1.5",
				"click Canvas/MenuPanel/PlayGameNew/Logout", "wait 2");
			OpenLeft("Play", "PlayGame/Login");
			Play.Do("click Canvas/LeftPanel/Login/ForgotPassword", "wait 1.5", "type Canvas/LeftPanel/ForgotPassword/Email petr@example.com",
				"click Canvas/LeftPanel/ForgotPassword/Reset", "wait 2");
			Play.Shows(Locale.GetString("PasswordReset.Success.Title"));
			// The server writes the reset mail into outbox.txt in its data folder, and the new
			// password is the text after the mail's last colon.
			string mail = File.ReadAllText(Path.Combine(server.Data, "outbox.txt"));
			string password = mail.Substring(mail.LastIndexOf(':') + 1).Trim();
			Play.Do("click Canvas/Popup/Close", "wait 1.5", "type Canvas/LeftPanel/Login/Email petr@example.com",
				"type Canvas/LeftPanel/Login/Password " + password,
				"click Canvas/LeftPanel/Login/Login", "wait 2");
			Play.Shows("Logged/Email: petr@example.com");
		}

		[Fact]
		public void EachAccountErrorShowsItsPopup()
		{
			Play.Start(server.Port);
			Play.Do("wait 5");
			// The account created here is the one the wrong password and the duplicate
			// registration below refer to.
			Register("ada@example.com", "heslo");
			Play.Do("click Canvas/Popup/Close", "wait 1", "click Canvas/MenuPanel/TopLevel/Play", "wait 1.5",
				"click Canvas/MenuPanel/PlayGameNew/Logout", "wait 2");

			Login("ada@example.com", "spatne");
			Play.Shows(Error("InvalidLogin"));
			Play.Do("click Canvas/Popup/Close", "wait 1.5", "click Canvas/LeftPanel/Login/Back", "wait 1.5");

			Register("ada@example.com", "jine");
			Play.Shows(Error("UserExists"));
			// Typing nothing leaves the email field empty, which gives the invalid format error.
			Play.Do("click Canvas/Popup/Close", "wait 1.5", "type Canvas/LeftPanel/Register/Email ", "click Canvas/LeftPanel/Register/Gdpr",
				"click Canvas/LeftPanel/Register/Register", "wait 2");
			Play.Shows(Error("InvalidEmailFormat"));

			Play.Do("click Canvas/Popup/Close", "wait 1.5", "click Canvas/LeftPanel/Register/Back", "wait 1.5");
			OpenLeft("Play", "PlayGame/Login");
			// An address no account uses gives EmailNotFound.
			Play.Do("click Canvas/LeftPanel/Login/ForgotPassword", "wait 1.5", "type Canvas/LeftPanel/ForgotPassword/Email nikdo@example.com",
				"click Canvas/LeftPanel/ForgotPassword/Reset", "wait 2");
			Play.Shows(Error("EmailNotFound"));
		}

		[Fact]
		public void AServerThatDoesNotAnswerTimesOut()
		{
			// Port 0 picks a free port; the listener accepts connections but never answers, so the
			// login request can only time out.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			Play.Start(((IPEndPoint)silent.LocalEndpoint).Port);
			Play.Do("wait 5");
			// The timeout is lowered to 1 second after Start, because Start puts the game's static
			// values back to their first values.
			Game.User.UserManager.Instance.Timeout = 1f;
			Login("ada@example.com", "heslo");
			Play.Shows(Error("Timeout"));
			silent.Stop();
		}

		[Fact]
		public void AMalformedAnswerIsAResponseMismatch()
		{
			// The listener answers every request with a Success value of "maybe", which the game
			// reports as a response mismatch.
			int port = Play.FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context = listener.GetContext();
					byte[] body = System.Text.Encoding.UTF8.GetBytes("<Response><Success>maybe</Success></Response>");
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			});
			Play.Start(port);
			Play.Do("wait 5");
			Login("ada@example.com", "heslo");
			Play.Shows(Error("ResponseMismatch"));
			listener.Close();
		}

		[Fact]
		public void ANewerVersionShowsItsButtonMissionsArriveAndABugReportBuildsItsMail()
		{
			Play.Start(server.Port);
			Play.Do("wait 5");
			Register("jan@example.com", "heslo");
			Play.Do("click Canvas/Popup/Close", "wait 3");
			// After registering, the three online missions from the server have arrived.
			Assert.Equal(3, MissionController.OnlineMissions.Count);
			Play.Do("click Canvas/NewVersionButton", "wait 0.5");
			// The server reports version 1.0.0, newer than the running 0.9.2, so the new version
			// button is shown.
			Play.Shows(string.Format(Locale.GetString("NewVersionAvailable.Message"), "1.0.0"));
			// Yes on the version popup opens the download page, and Yes on the bug report popup
			// opens the mail link.
			Play.Do("click Canvas/Popup/Yes", "wait 0.5", "click Canvas/ReportBugButton", "wait 0.5", "click Canvas/Popup/Yes");
			Assert.Equal("https://www.publisher.example/download", Application.OpenedURLs[0]);
			// The mail link's address and body are URL-encoded, and the body ends with the
			// platform and the version string shown in the menu.
			Assert.StartsWith("mailto:bugs%40example.com?subject=", Application.OpenedURLs[1]);
			Assert.EndsWith("&body=Verze%3a%20Win%20v0.9.2%20(17)", Application.OpenedURLs[1]);
		}
	}
}

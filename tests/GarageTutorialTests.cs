// The garage (browse, buy, recolour, choose) and the tutorial, driven through the menu as a user
// drives them against the server stand-in; then the garage's rules: buying with too little money, selling the
// selected car, and the first new game going on to the tutorial.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Game.Core;
using Game.TrafficSimulator;
using Game.User;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class GarageTutorialTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// The shared fixture provides the server's port and its data folder, and the tests read
		/// the server's stored users straight from that folder to check what the game uploaded.
		/// </summary>
		readonly ServerFixture server;

		public GarageTutorialTests(ServerFixture server)
		{
			this.server = server;
		}

		// An account on the server with the given profile values, as earlier games would have left it.
		void Account(string email, params (string key, string value)[] profile)
		{
			using HttpClient http = new HttpClient();
			// The server is reached on the loopback address at the fixture's port, and both calls
			// block on Result so the account exists before the game starts.
			string url = "http://127.0.0.1:" + server.Port + "/";
			// Registration needs the GDPR agreement field set to "1" besides email and password;
			// every account gets the one password that LogIn types.
			Dictionary<string, string> register = new Dictionary<string, string> { ["Email"] = email, ["Password"] = "heslo", ["GdprAgreement"] = "1" };
			// The register answer is XML whose ServerToken element authorises the profile update
			// that follows.
			string answer = http.PostAsync(url + "register", new FormUrlEncodedContent(register)).Result.Content.ReadAsStringAsync().Result;
			// Each profile pair becomes a form field, so a duplicate key makes ToDictionary throw.
			// With no pairs only the token is sent and the account keeps its fresh defaults, such
			// as a score of 0.
			Dictionary<string, string> form = profile.ToDictionary(p => p.key, p => p.value);
			form["ServerToken"] = (string)XElement.Parse(answer).Element("ServerToken");
			// EnsureSuccessStatusCode makes a rejected update fail here, before any menu command
			// runs.
			http.PostAsync(url + "update-profile", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
		}

		// A profile value the game uploaded to the server.
		string Stored(string email, string key)
		{
			// First throws when no stored user has that email, and the string cast turns a missing
			// key under UserProfile into null.
			XElement user = XDocument.Load(Path.Combine(server.Data, "users.xml")).Root.Elements("User").First(u => (string)u.Element("Email") == email);
			return (string)user.Element("UserProfile").Element(key);
		}

		// A fresh game, logged in from the menu, with the play menu open.
		void LogIn(string email)
		{
			// Start resets the game and points its server URLs at the fixture's port, so the login
			// below reaches the account made by Account.
			Play.Start(server.Port);
			// The waits let each menu transition finish before the next click; Play is clicked
			// again after logging in so the caller starts in the play menu that fits the account.
			Play.Do("wait 5", "click Canvas/MenuPanel/TopLevel/Play", "wait 1.5", "click Canvas/MenuPanel/PlayGame/Login", "wait 1.5",
				"type Canvas/LeftPanel/Login/Email " + email, "type Canvas/LeftPanel/Login/Password heslo",
				"click Canvas/LeftPanel/Login/Login", "wait 2", "click Canvas/MenuPanel/TopLevel/Play", "wait 1.5");
		}

		static Color GarageCar(string name)
		{
			// GameObject.Find returns null when no garage model with that name sits under
			// CarPoint, and then this throws.
			return GameObject.Find("CarPoint/" + name).GetComponent<CarVisualModel>().bodyColor;
		}

		static void Near(Color expected, Color actual)
		{
			// Only r, g and b are compared, within 0.01 each, and alpha is ignored.
			Assert.True(Mathf.Abs(expected.r - actual.r) < 0.01f && Mathf.Abs(expected.g - actual.g) < 0.01f && Mathf.Abs(expected.b - actual.b) < 0.01f,
				"expected " + expected + ", got " + actual);
		}

		[Fact]
		public void TheGarageBuysAndRecoloursACarAndTheGameStartsWithIt()
		{
			// A score of 200000 covers the 150000 price of the second car, which leaves the 50000
			// asserted after buying.
			Account("bohac@example.com", ("Score", "200000"));
			LogIn("bohac@example.com");
			Play.Do("click Canvas/MenuPanel/PlayGameNew/FreeRide", "wait 4");
			Play.Shows("CarPanel/Name: Skoda Octavia Combi");
			// RightArrow moves the garage from the first car to the second.
			Play.Do("key RightArrow");
			Play.Shows("CarPanel/Price: 150000,-");
			Play.Do("click Canvas/CarPanel/Buy", "click Canvas/Popup/Yes", "wait 2");
			Play.Shows("Canvas/Account: 50000,-");
			// After the purchase the panel shows 105000, 70 percent of 150000, the same amount the
			// selling test is credited for this car.
			Play.Shows("CarPanel/Price: 105000,-");
			// The purchase is uploaded at once: the server's Score already holds 200000 - 150000 =
			// 50000.
			Assert.Equal("50000", Stored("bohac@example.com", "Score"));

			CarConfig fabia = CarsConfig.GetCarConfig(CarType.SkodaFabia);
			// Palette entry 4 is previewed on the model, and Cancel must bring the default colour
			// back.
			Play.Do("click Canvas/CarPanel/ChangeColor", "wait 1", "click Canvas/ColorPicker/Colors/Color4", "wait 0.2");
			Near(fabia.BodyColors[4], GarageCar("SkodaFabia"));
			Play.Do("click Canvas/ColorPicker/Cancel", "wait 1");
			Near(fabia.DefaultBodyColor, GarageCar("SkodaFabia"));
			// The hue strip at two thirds (blue), then the square's top right corner (full saturation and brightness).
			Play.Do("click Canvas/CarPanel/ChangeColor", "wait 1", "mouse 738 427", "click Canvas/ColorPicker/H", "mouse 720 480",
				"click Canvas/ColorPicker/SB", "click Canvas/ColorPicker/Apply", "wait 1");
			// The colour is read after Apply so the same value can be compared with the car in the
			// city.
			Color blue = GarageCar("SkodaFabia");
			Assert.True(blue.b == 1f && blue.r == 0f && blue.g < 0.1f, blue.ToString());

			// Return chooses the shown car and starts the free ride.
			Play.Do("key Return", "wait 5");
			Assert.Equal("city-v-03", Engine.LoadedScene);
			PlayerCar car = UnityEngine.Object.FindObjectOfType<PlayerCar>();
			Assert.Equal("SkodaFabia", car.name);
			Near(blue, car.carVisualModel.bodyColor);
			// The chosen car is the second in the owned list, so index 1 is uploaded.
			Assert.Equal("1", Stored("bohac@example.com", "SelectedCarIndex"));
		}

		[Fact]
		public void TheTutorialRunsItsStepsInOrderAndItsMissionThenLoadsTheCity()
		{
			// With no profile values the score starts at 0, so the mission's reward leaves exactly
			// 5000 on the server.
			Account("zak@example.com");
			LogIn("zak@example.com");
			Play.Do("click Canvas/MenuPanel/PlayGameNew/Tutorial", "wait 6");
			Play.Shows("TutorialPanel/Welcome/Text");
			// The welcome step moves on by itself after a delay, while the throttle, brake and
			// indicator steps wait for the player's input.
			Play.Do("wait 6");
			Play.Shows("TutorialPanel/Throttle/Text");
			Play.Do("key UpArrow", "hold Vertical 1 2");
			Play.Shows("TutorialPanel/Brake/Text");
			// Finishing the brake step puts the car back at the start.
			Play.Do("key DownArrow", "wait 2");
			Play.Shows("PositionLabel/Text: -200 x 138");
			Play.Shows("TutorialPanel/Indicators/Text");
			// E completes the indicator step; the tachometer and minimap steps then pass after
			// their waits.
			Play.Do("key E", "wait 2");
			Play.Shows("TutorialPanel/Tachometer/Text");
			Play.Do("wait 8");
			Play.Shows("TutorialPanel/Minimap/Text");
			Play.Do("wait 8");
			Play.Shows("TutorialPanel/Mission/Text");

			// The mission's start is 16 m ahead; its target is down Skolni ulice.
			Play.Do("hold Vertical 1 3", "wait 1");
			// Driving forward to the mission's start opens its window.
			Play.Shows("MissionWindow/missionNameText: " + Locale.GetString("Tutorial.Mission.Name"));
			Play.Do("click CoreController/Gameplay/GameplayGUI/StaticCanvas/MissionWindow/acceptButton", "wait 1",
				"console warp to; position -75,0,75; rotation 180", "hold Vertical 1 2", "wait 3");
			Play.Shows("MissionCompletedWindow/rewardText: 5000,-");
			Assert.Equal("5000", Stored("zak@example.com", "Score"));
			Play.Do("click CoreController/Gameplay/GameplayGUI/StaticCanvas/MissionCompletedWindow/continueButton", "wait 5");
			Assert.Equal("city-v-03", Engine.LoadedScene);
			// Continuing after the tutorial's mission loads the city with the regular gameplay
			// preset.
			Assert.Equal("gameplay", CoreControllerProxy.Preset);
		}

		[Fact]
		public void BuyingWithTooLittleMoneyOnlyShowsAMessage()
		{
			// 100000 is less than the 150000 the second car costs.
			Account("chudak@example.com", ("Score", "100000"));
			LogIn("chudak@example.com");
			Play.Do("click Canvas/MenuPanel/PlayGameNew/FreeRide", "wait 4", "key RightArrow", "click Canvas/CarPanel/Buy", "wait 0.5");
			Play.Shows("Popup/Title: " + Locale.GetString("Garage.BuyCar.NoMoneyTitle"));
			// Return after closing the popup tries to choose the unowned car, which must not leave
			// the garage.
			Play.Do("click Canvas/Popup/Close", "wait 1", "key Return", "wait 2");
			Play.Shows("Canvas/Account: 100000,-");
			// The Buy label is still shown, so the panel still treats the car as unowned.
			Play.Shows("CarPanel/Buy/BuyText");
			Assert.False(UserManager.Instance.UserProfile.OwnsCar(CarType.SkodaFabia));
			// An unowned car cannot be chosen.
			Assert.Equal("Garage", Engine.LoadedScene);
		}

		[Fact]
		public void SellingTheSelectedCarSelectsTheCarThatIsLeft()
		{
			// The owned cars are stored as JSON with their colours, and index 1 selects the second
			// one. GameStarted set to True makes the play menu offer Garage and Continue.
			Account("majitel@example.com", ("GameStarted", "True"), ("SelectedCarIndex", "1"),
				("Cars", "[{\"CarType\":\"SkodaOctaviaCombi\",\"BodyColor\":[0.75,0.75,0.75]},{\"CarType\":\"SkodaFabia\",\"BodyColor\":[0,0,1]}]"));
			LogIn("majitel@example.com");
			Play.Do("click Canvas/MenuPanel/PlayGameStarted/Garage", "wait 4");
			Play.Shows("CarPanel/Name: Skoda Fabia");
			// Selling the selected car credits 105000 to a score of 0 and moves the selection to
			// index 0, the only car left.
			Play.Do("click Canvas/CarPanel/Sell", "click Canvas/Popup/Yes", "wait 2");
			Play.Shows("Canvas/Account: 105000,-");
			Assert.Equal("0", Stored("majitel@example.com", "SelectedCarIndex"));

			// Escape leaves the garage, and Continue must start the city with the remaining car.
			Play.Do("key Escape", "wait 4", "click Canvas/MenuPanel/TopLevel/Play", "wait 1.5", "click Canvas/MenuPanel/PlayGameStarted/Continue", "wait 5");
			Assert.Equal("city-v-03", Engine.LoadedScene);
			Assert.Equal("SkodaOctaviaCombi", UnityEngine.Object.FindObjectOfType<PlayerCar>().name);
		}

		[Fact]
		public void TheFirstNewGameGoesFromTheGarageToTheTutorial()
		{
			Account("novacek@example.com");
			LogIn("novacek@example.com");
			// For an account that has not started a game, choosing a car with Return leads to the
			// tutorial instead of the city, and GameStarted is uploaded as True.
			Play.Do("click Canvas/MenuPanel/PlayGameNew/NewGame", "wait 4", "key Return", "wait 4");
			Assert.Equal("Tutorial", Engine.LoadedScene);
			Assert.Equal("True", Stored("novacek@example.com", "GameStarted"));
		}
	}
}

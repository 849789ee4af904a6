// The SE touch and UI framework and the demo components, each in the scene the player
// builds for it, then the framework's rules (touch focus, drag plane, pinch, taps, radio groups,
// localisation, resolution buckets, app data).
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DemoTests
	{
		static string N(float f)
		{
			return f.ToString(CultureInfo.InvariantCulture);
		}

		// The mouse pressed at the first point, moved in steps to the second, released.
		static void Drag(float x1, float y1, float x2, float y2, int steps = 4)
		{
			Play.Do("mouse " + N(x1) + " " + N(y1), "press Mouse0");
			for (int i = 1; i <= steps; i++)
				Play.Do("mouse " + N(x1 + (x2 - x1) * i / steps) + " " + N(y1 + (y2 - y1) * i / steps));
			Play.Do("release Mouse0");
		}

		// What the game logs (Debug) while the action runs.
		static string Logged(Action action)
		{
			System.Text.StringBuilder log = new System.Text.StringBuilder();
			Application.LogCallback note = (text, trace, type) => log.Append(text).Append('\n');
			Application.logMessageReceived += note;
			try
			{
				action();
			}
			finally
			{
				Application.logMessageReceived -= note;
			}
			return log.ToString();
		}

		static MessageBoard Board(string path)
		{
			return GameObject.Find(path).GetComponent<MessageBoard>();
		}

		static int Count(MessageBoard board, string message)
		{
			return board.Counts.TryGetValue(message, out int n) ? n : 0;
		}

		[Fact]
		public void TheSEFrameworkTakesClicksDragsAndShowsLocalizedText()
		{
			Play.Start(scene: "SEButton");
			Play.Do("mouse 640 420", "key Mouse0");
			Play.Shows("Messages: ButtonClicked Play");
			Play.Shows("Clicked events: 1");

			Play.Do("scene SEDraggable");
			Drag(640f, 360f, 740f, 300f);
			Play.Shows("Box at (740.00, 300.00, 0.00)");
			Play.Shows("OnDraggingMoved x4 (25.00, -15.00, 0.00)");
			Play.Shows("OnDraggingEnded (1500.00, -900.00, 0.00)");

			Play.Do("scene SELocalizedText");
			Play.Shows("Title: AUTOSKOLA");
			Play.Shows("Body: Pred prechodem pro chodce snizte / rychlost");
			Play.Shows("Missing: [Demo.Missing]");
			Assert.Equal(90, GameObject.Find("Title").GetComponent<TextMesh>().fontSize);
		}

		[Fact]
		public void EachDemoComponentDoesWhatItsCodeSays()
		{
			(string scene, string[] commands, string[] expect)[] demos =
			{
				("EasingCube", new[] { "wait 2.1" }, new[] { "Cube at (5.00, 3.00, 0.00)" }),
				("DemoGeometry", new string[0], new[] { "intersections: (-4.00, 0.00, 0.00) (4.00, 0.00, 0.00)" }),
				("DemoMapPOIS", new[] { "wait 1", "show", "wait 2.1" }, new[] { "Foo pending: True", "Foo pending: False" }),
				("DemoNewPhysics", new[] { "mouse 640 360", "key Mouse0" }, new[] { "speed (0.00, 0.00, 10.00)" }),
				("DemoSteeringAlgorithm", new string[0], new[] { "input 0.5 steers 0.755" }),
				("DemoMeshRemover", new[] { "wait 1.1" }, new[] { "APA rays hit: House\n", "Completed Dictionary Build" }),
				("MeshRayCast", new[] { "wait 0.1" }, new[] { "\nWall\n" }),
				("DemoCubeParticle", new[] { "wait 1" }, new[] { "Cubes flying: 20" }),
				("DemoMissions", new string[0], new string[0]),
				("DemoBatching", new[] { "wait 3.1" }, new[] { "Target red, does not share the material of Other" }),
				("DemoPhysicalCar", new[] { "wait 2" }, new[] { "Car at (0.00, 0.00, 10.08)" }),
				("DemoTrash", new[] { "click Canvas/Kick", "wait 1", "click Canvas/Reset", "wait 2" }, new[] { "physics frozen" }),
				("PedestrianModelTest", new[] { "gui click 2" }, new[] { "Idle False, Walk False, Run True" }),
				("MeshRemover", new[] { "wait 2.1" }, new[] { "Mesh Objects: 4\nNorth\nEast\nWest\n" }),
				("OcclusionCamera", new[] { "wait 0.1" }, new[] { "Readout: Shown: Front\n" }),
				("FPSGameplay", new[] { "key Escape" }, new[] { "Walking False, traffic camera True, cursor Visible free" }),
				("DemoCarLightsTest", new[] { "gui click 4", "gui click 13" }, new[] { "Lights On, quality Low, reversing False, stop False, indicators Left; car disabled" }),
				("DemoAIBreaking", new[] { "wait 3" }, new[] { "DemoCanvas/BreakingCars: " }),
				("DemoCullingCube", new[] { "wait 6" }, new[] { "culling radius 25 around CullingCube", "PEDESTRIANS CULLING STARTED" }),
				("DemoMission", new[] { "wait 4" }, new[] { "Demo mission start checkpoint placed", "Message/messageText: Jizda na cervenou", "Adding mission" }),
				("DemoPedestrianWarp", new[] { "wait 1", "mouse 640 200", "key Mouse0", "mouse 100 300", "key Mouse0" }, new[] { "warped 1 times" }),
				("Gameplay", new[] { "wait 1", "hold Vertical 1 2" }, new[] { "DemoCanvas/Speed: " }),
				("Gameplay", new[] { "wait 1", "gui click 0" }, new[] { "Speed HUD off, traffic camera on" }),
				("DemoCinema", new[] { "wait 10" }, new[] { "Car camera FollowClose; looked at the watched car from" }),
			};
			Play.Start();
			foreach ((string scene, string[] commands, string[] expect) in demos)
			{
				string said = "";
				string log = Logged(() => said = Play.Do("scene " + scene) + Play.Do(commands));
				string seen = Play.Screen() + said + log;
				Assert.True(Array.TrueForAll(expect, seen.Contains) && !seen.Contains("Exception"), scene + ":\n" + seen);
				if (scene == "DemoMissions")
					Assert.Matches(new Regex("^(Odvez|Dovez|Prevez) (balik|nakup|dopisy) "), log);
				if (scene == "MeshRemover")
					Assert.DoesNotContain("Hidden", log);
				if (scene == "DemoAIBreaking")
					Play.Shows("BreakingCars: " + Game.TrafficSimulator.AICar.AICarsBreakingToPlayer.Count);
				if (expect.Length > 0 && expect[0] == "DemoCanvas/Speed: ")
				{
					Play.Shows("DemoCanvas/Speed: " + GameObject.Find("Tachometer/speedText").GetComponent<UnityEngine.UI.Text>().text + " km/h");
					Assert.DoesNotContain("Speed: 0 km/h", Play.Screen());
				}
			}
		}

		// Touch focus: of two touchables under one press (the card takes any hit along the ray), the first to
		// see it holds the focus and the other is refused; the focus goes with the release.
		[Fact]
		public void OnePressGoesToTheHolderOfTheTouchFocus()
		{
			Play.Start(scene: "SETouchable");
			GameObject.Find("Card").GetComponent<SETouchable>().RaycastAll = true;
			GameObject sticker = GameObject.Find("Sticker");
			sticker.AddComponent<SETouchable>();
			MessageBoard stickers = sticker.AddComponent<MessageBoard>();
			stickers.text = GameObject.Find("Canvas/Messages").GetComponent<UnityEngine.UI.Text>();
			MessageBoard cards = Board("Card");
			Play.Do("mouse 740 420", "key Mouse0");
			Assert.Equal(1, Count(cards, "OnTouchDown") + Count(stickers, "OnTouchDown"));
			Play.Do("mouse 560 300", "key Mouse0");
			Assert.Equal(2, Count(cards, "OnTouchDown") + Count(stickers, "OnTouchDown"));
			Assert.Equal(Count(cards, "OnTouchDown"), Count(cards, "OnTouchUp"));
		}

		// The traffic editor's way: a ground plane (normal up) seen from 20 m above, the object left in
		// place (MoveEnabled off): the deltas are the ground under the mouse, from where it was grabbed.
		[Fact]
		public void ADragOnTheGroundPlaneSendsTheGroundDeltas()
		{
			Play.Start(scene: "SEDraggable");
			Camera camera = Camera.main;
			camera.orthographic = false;
			camera.transform.position = new Vector3(0f, 20f, 0f);
			camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			GameObject box = GameObject.Find("Box");
			box.transform.position = Vector3.zero;
			box.transform.localScale = new Vector3(10f, 1f, 10f);
			SEDraggable draggable = box.GetComponent<SEDraggable>();
			draggable.DraggingPlaneNormal = Vector3.up;
			draggable.MoveEnabled = false;
			Vector3 sum = Vector3.zero;
			box.AddComponent<DeltaSum>().add = d => sum += d;

			// 360 px are 20 * tan 30 m: 72 px is 2.309 m. Grabbed 1.155 m right of its centre.
			Drag(676f, 360f, 676f + 72f, 360f - 72f);
			Assert.Equal(Vector3.zero, box.transform.position);
			Assert.Equal(2.309f, sum.x, 2);
			Assert.Equal(-2.309f, sum.z, 2);
			Assert.Equal(0f, sum.y, 3);
		}

		class DeltaSum : MonoBehaviour
		{
			public Action<Vector3> add;

			void OnDraggingMoved(Vector3 delta)
			{
				add(delta);
			}
		}

		// Two fingers on the photo: turned a quarter round about their centre, then spread 100 px further.
		[Fact]
		public void APinchTurnsMovesAndStretchesThePhoto()
		{
			Play.Start(scene: "SEPinchable");
			Play.Do("touch 0 540 360", "touch 1 740 360", "touch 0 640 260", "touch 1 640 460", "touch 0 690 210", "touch 1 690 510",
				"touch 0 up", "touch 1 up");
			Transform photo = GameObject.Find("Photo").transform;
			Assert.Equal(90f, photo.eulerAngles.z, 2);
			Assert.Equal(new Vector3(690f, 360f, 0f), photo.position);
			Assert.Equal(900f, photo.localScale.x, 2);
			Assert.Equal(600f, photo.localScale.y, 2);
			Play.Shows("OnPinchEnded");
		}

		// A press that moves more than 5 px is no tap; two taps 0.3 s apart are two taps, not a double tap.
		[Fact]
		public void TapsNeedAStillFingerAndQuickRepeats()
		{
			Play.Start(scene: "SETappable");
			MessageBoard board = Board("Key");
			Drag(640f, 360f, 650f, 360f, 1);
			Assert.Equal(0, Count(board, "OnTap"));
			Drag(640f, 360f, 643f, 360f, 1);
			Assert.Equal(1, Count(board, "OnTap"));
			Play.Do("wait 0.3", "key Mouse0", "wait 0.3", "key Mouse0");
			Assert.Equal(3, Count(board, "OnTap"));
			Assert.Equal(0, Count(board, "OnMultiTap"));
			Play.Do("key Mouse0");
			Assert.Equal(1, Count(board, "OnMultiTap"));
		}

		[Fact]
		public void OneRadioButtonOfTheGroupIsDown()
		{
			Play.Start(scene: "SERadioButton");
			Play.Do("mouse 640 360", "key Mouse0", "mouse 880 360", "key Mouse0", "key Mouse0");
			string screen = Play.Screen();
			Assert.Contains("Quality/High/Down", screen);
			Assert.Contains("Quality/Medium/Up", screen);
			Assert.Contains("Quality/Low/Up", screen);
		}

		// A box wraps its words to its width; a page keeps the lines its height holds and passes the rest on;
		// a line too wide is shrunk a font size at a time until it fits.
		[Fact]
		public void TextBoxesWrapOverflowAndShrink()
		{
			Play.Start(scene: "SETextMesh");
			TextMesh wrapped = GameObject.Find("Wrapped").GetComponent<TextMesh>();
			TextMesh page1 = GameObject.Find("Page1").GetComponent<TextMesh>();
			TextMesh page2 = GameObject.Find("Page2").GetComponent<TextMesh>();
			TextMesh fitted = GameObject.Find("Fitted").GetComponent<TextMesh>();
			string words = GameObject.Find("Wrapped").GetComponent<SETextMesh>().text;
			Assert.Equal(words, wrapped.text.Replace("\n", " "));
			Assert.Equal(words, page1.text.Replace("\n", " ") + " " + page2.text.Replace("\n", " "));
			Assert.Equal(2, page1.text.Split('\n').Length);
			string[] lines = wrapped.text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				wrapped.text = lines[i];
				Assert.True(wrapped.GetComponent<Renderer>().bounds.size.x <= 400f, lines[i]);
				if (i + 1 < lines.Length)
				{
					wrapped.text = lines[i] + " " + lines[i + 1].Split(' ')[0];
					Assert.True(wrapped.GetComponent<Renderer>().bounds.size.x > 400f, wrapped.text);
				}
			}
			Assert.True(page1.GetComponent<Renderer>().bounds.size.y <= 90f);
			Assert.True(fitted.GetComponent<Renderer>().bounds.size.x <= 200f);
			fitted.fontSize++;
			Assert.True(fitted.GetComponent<Renderer>().bounds.size.x > 200f);
		}

		// The texts follow the game's locale: another locale without a file shows the keys in brackets.
		[Fact]
		public void LocalizedTextsFollowTheLocale()
		{
			Play.Start(scene: "SELocalizedText");
			Play.Shows("Title: AUTOSKOLA");
			Game.Core.Locale.CurrentLocale = "en_GB";
			Assert.Contains("Locale/en_GB/Texts/Localization", Logged(() => Play.Do("scene SELocalizedText")));
			Play.Shows("Title: [Demo.Title]");
			Game.Core.Locale.CurrentLocale = "cs_CZ";
			Play.Do("scene SELocalizedText");
			Play.Shows("Title: AUTOSKOLA");
		}

		// Borders 0, 600 and 900 of Config/Resolution2D: a height gets the bucket of the highest border it
		// passes (strictly).
		[Theory]
		[InlineData(600, 480)]
		[InlineData(601, 720)]
		[InlineData(900, 720)]
		[InlineData(1080, 1080)]
		public void TheScreenHeightPicksTheResolutionBucket(int height, int resolution)
		{
			int was = Screen.height;
			try
			{
				Screen.height = height;
				Play.Start(scene: "SEResolution2D");
				Play.Shows("Screen 1280x" + height + ": resolution " + resolution + " (default 720)");
			}
			finally
			{
				Screen.height = was;
			}
		}

		// The app data outlives the player: saved at each start, loaded at the next; data of the older
		// version is upgraded; a damaged file starts afresh.
		[Fact]
		public void AppDataIsSavedLoadedAndUpgraded()
		{
			Play.Start(scene: "SEAppDataController");
			Play.Do("scene SEAppDataController");
			Play.Start(scene: "SEAppDataController", data: Host.DataFolder);
			Play.Shows("Starts in the app data: 3");

			string file = Path.Combine(Host.DataFolder, "AppData.xml");
			File.WriteAllText(file, "<?xml version=\"1.0\"?><DemoAppDataV1><Runs>41</Runs></DemoAppDataV1>");
			Play.Do("scene SEAppDataController");
			Play.Shows("Starts in the app data: 42");
			Assert.Contains("<DemoAppDataV2", File.ReadAllText(file));

			File.WriteAllText(file, "<DemoAppDataV2><Starts>");
			Play.Do("scene SEAppDataController");
			Play.Shows("Starts in the app data: 1");
		}
	}
}

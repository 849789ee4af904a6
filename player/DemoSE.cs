// Test scenes of the SE touch and UI framework, each named after its component: `scene SEDraggable`.
// They use the framework's 2D camera (one world unit a pixel), so the mouse at the screen point (x, y) is over
// the world point (x, y).
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void RegisterSE()
		{
			Engine.RegisterScene("SETouchable", SETouchableScene);
			Engine.RegisterScene("SEDraggable", SEDraggableScene);
			Engine.RegisterScene("SEPinchable", SEPinchableScene);
			Engine.RegisterScene("SETappable", SETappableScene);
			Engine.RegisterScene("SEButton", SEButtonScene);
			Engine.RegisterScene("SERadioButton", SERadioButtonScene);
			Engine.RegisterScene("SERadioButtonsGroup", SERadioButtonScene);
			Engine.RegisterScene("SELocalizedText", SELocalizedTextScene);
			Engine.RegisterScene("SETextMesh", SETextMeshScene);
			Engine.RegisterScene("SEAppDataController", SEAppDataControllerScene);
			Engine.RegisterScene("SEResolution2D", SEResolution2DScene);
			Engine.RegisterScene("SEDebugPanel", SEDebugPanelScene);
			Engine.RegisterScene("SEFPSCounter", SEDebugPanelScene);
		}

		// A card in the middle (300 x 200) takes touches; a sticker in front of its top right corner
		// (around 740, 420) hides that corner from it. The board lists what the card receives.
		static void SETouchableScene()
		{
			Persistent();
			DemoKit.Camera2D();
			GameObject card = DemoKit.Box("Card", null, new Vector3(640f, 360f, 0f), new Vector3(300f, 200f, 1f));
			card.AddComponent<SETouchable>();
			DemoKit.Board(card);
			DemoKit.Box("Sticker", null, new Vector3(740f, 420f, -1f), new Vector3(100f, 100f, 1f));
		}

		// A box (100 x 100) in the middle follows the mouse dragged from it.
		static void SEDraggableScene()
		{
			Persistent();
			DemoKit.Camera2D();
			GameObject box = DemoKit.Box("Box", null, new Vector3(640f, 360f, 0f), new Vector3(100f, 100f, 1f));
			box.AddComponent<SETouchable>();
			box.AddComponent<SEDraggable>();
			DemoKit.Board(box);
			DemoKit.Readout(() => "Box at " + DemoKit.Format(box.transform.position));
		}

		// A photo (800 x 500) that two fingers turn, move and stretch.
		static void SEPinchableScene()
		{
			Persistent();
			DemoKit.Camera2D();
			GameObject photo = DemoKit.Box("Photo", null, new Vector3(640f, 360f, 0f), new Vector3(800f, 500f, 1f));
			photo.AddComponent<SETouchable>().MultipleTouches = true;
			SEPinchable pinchable = photo.AddComponent<SEPinchable>();
			pinchable.rotationEnabled = true;
			pinchable.translateEnabled = true;
			pinchable.scaleEnabled = true;
			DemoKit.Board(photo);
			DemoKit.Readout(() => "Photo at " + DemoKit.Format(photo.transform.position) + ", turned " + DemoKit.Format(photo.transform.eulerAngles.z)
				+ ", size " + DemoKit.Format(photo.transform.localScale));
		}

		// A key (200 x 200) in the middle that tells a tap, a double tap and a tap held for a second.
		static void SETappableScene()
		{
			Persistent();
			DemoKit.Camera2D();
			GameObject key = DemoKit.Box("Key", null, new Vector3(640f, 360f, 0f), new Vector3(200f, 200f, 1f));
			key.AddComponent<SETouchable>();
			SETappable tappable = key.AddComponent<SETappable>();
			tappable.multiTap = true;
			tappable.tapAndHold = true;
			DemoKit.Board(key);
		}

		// A button face: a collider of the size with its label.
		static GameObject Face(string name, Transform parent, Vector3 position, string label)
		{
			GameObject face = Kit.Object(name, parent, typeof(BoxCollider));
			face.GetComponent<BoxCollider>().size = new Vector3(240f, 60f, 1f);
			face.transform.position = position;
			TextMesh text = face.AddComponent<TextMesh>();
			text.text = label;
			text.characterSize = 4f;
			text.anchor = TextAnchor.MiddleCenter;
			return face;
		}

		static T SEButton<T>(string name, Transform parent, Vector3 position, string label) where T : SEButton
		{
			GameObject go = Kit.Object(name, parent);
			go.transform.position = position;
			T button = go.AddComponent<T>();
			button.ImageUp = Face("Up", go.transform, position, label);
			button.ImageDown = Face("Down", go.transform, position, "[" + label + "]");
			return button;
		}

		// Two buttons: Play at (640, 420), and Scroll at (640, 280) whose pressed face shows only after 0.2 s
		// (scroll behaviour). The board on their parent gets ButtonClicked; the readout counts Clicked events.
		static void SEButtonScene()
		{
			Persistent();
			DemoKit.Camera2D();
			GameObject buttons = Kit.Object("Buttons");
			int clicks = 0;
			SEButton<SEButton>("Play", buttons.transform, new Vector3(640f, 420f, 0f), "HRAT").Clicked += (s, e) => clicks++;
			SEButton scroll = SEButton<SEButton>("Scroll", buttons.transform, new Vector3(640f, 280f, 0f), "POSUN");
			scroll.Clicked += (s, e) => clicks++;
			scroll.gameObject.AddComponent<SETouchable>().ScrollBehaviour = true;
			DemoKit.Board(buttons);
			DemoKit.Readout(() => "Clicked events: " + clicks);
		}

		// Three radio buttons in a group, at x 400, 640 and 880 (y 360): the one clicked stays down.
		static void SERadioButtonScene()
		{
			Persistent();
			DemoKit.Camera2D();
			SERadioButtonsGroup group = Kit.Add<SERadioButtonsGroup>("Quality");
			string[] names = { "Low", "Medium", "High" };
			string[] labels = { "NIZKA", "STREDNI", "VYSOKA" };
			for (int i = 0; i < names.Length; i++)
				group.radioButtons.Add(SEButton<SERadioButton>(names[i], group.transform, new Vector3(400f + 240f * i, 360f, 0f), labels[i]));
		}

		static TextMesh Text3D(string name, Vector3 position, string text)
		{
			TextMesh mesh = Kit.Add<TextMesh>(name);
			mesh.transform.position = position;
			mesh.text = text;
			mesh.characterSize = 4f;
			mesh.anchor = TextAnchor.UpperLeft;
			return mesh;
		}

		static SETextMesh Box3D(string name, Vector3 position, string text, float width, float height = 0f)
		{
			SETextMesh box = Text3D(name, position, "").gameObject.AddComponent<SETextMesh>();
			box.text = text;
			box.fixedWidth = width;
			box.fixedHeight = height;
			return box;
		}

		const string Rules = "Na prechodu pro chodce ma chodec prednost pred vozidlem krome tramvaje. Ridic musi snizit rychlost "
			+ "a zastavit, pokud chodec vstupuje do vozovky.";

		// Texts by key from Locale/<locale>/Texts/Localization: a title (with its font size), a wrapped body
		// (SETextMesh) and a key the file lacks.
		static void SELocalizedTextScene()
		{
			Persistent();
			DemoKit.Camera2D();
			Text3D("Title", new Vector3(100f, 650f, 0f), "Title").gameObject.AddComponent<SELocalizedText>().TextKey = "Demo.Title";
			SETextMesh body = Box3D("Body", new Vector3(100f, 550f, 0f), "", 500f);
			body.gameObject.AddComponent<SELocalizedText>().TextKey = "Demo.Body";
			Text3D("Missing", new Vector3(100f, 200f, 0f), "Missing").gameObject.AddComponent<SELocalizedText>().TextKey = "Demo.Missing";
		}

		// Text boxes (font size 70 at 0.4 px a point): one wrapped to 400 px, a page of 400 x 90 px that
		// overflows into a second page, and a line shrunk to fit 200 px.
		static void SETextMeshScene()
		{
			Persistent();
			DemoKit.Camera2D();
			Box3D("Wrapped", new Vector3(50f, 680f, 0f), Rules, 400f);
			SETextMesh page = Box3D("Page1", new Vector3(500f, 680f, 0f), Rules, 400f, 90f);
			page.textMode = SETextMesh.SETextMode.FixedWidthAndHeight;
			page.chainedText = Box3D("Page2", new Vector3(500f, 500f, 0f), "", 400f);
			SETextMesh fit = Box3D("Fitted", new Vector3(50f, 300f, 0f), "PREDNOST V JIZDE", 200f);
			fit.lineMode = SETextMesh.SELineMode.ResizeToFit;
			DemoKit.Readout(() => "Fitted font size: " + fit.GetComponent<TextMesh>().fontSize);
		}

		// Each load of this scene counts one start in the app data (AppData.xml of the data folder).
		static void SEAppDataControllerScene()
		{
			Persistent();
			AppDataDemo demo = Kit.Add<AppDataDemo>("AppData");
			DemoKit.Readout(() => "Starts in the app data: " + demo.starts);
		}

		static void SEResolution2DScene()
		{
			Persistent();
			ResolutionDemo demo = Kit.Add<ResolutionDemo>("Resolution");
			DemoKit.Readout(() => "Screen " + Screen.width + "x" + Screen.height + ": resolution " + demo.resolution.GetCurrentResolution()
				+ " (default " + demo.resolution.DefaultResolution + ")");
		}

		// The debug panel's GUIText (frame rate from its SEFPSCounter, screen, device), copied to the readout.
		static void SEDebugPanelScene()
		{
			Persistent();
			GUIText panel = Kit.Object("DebugPanel", null, typeof(GUIText), typeof(SEFPSCounter), typeof(SEDebugPanel)).GetComponent<GUIText>();
			DemoKit.Readout(() => panel.text);
		}
	}
}

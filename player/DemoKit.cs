// The demo scenes' kit: a camera, a readout that puts what a demo does on the screen, a board that lists the
// SE framework's messages, and the app data (SEIAppData) that Config/AppDataController names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class DemoKit
	{
		// A perspective camera tagged MainCamera, looking along its forward axis.
		public static Camera Camera(Vector3 position, Vector3 euler)
		{
			Camera camera = Kit.Add<Camera>("Camera");
			camera.gameObject.tag = "MainCamera";
			camera.transform.position = position;
			camera.transform.rotation = Quaternion.Euler(euler);
			return camera;
		}

		// The SE framework's 2D camera: orthographic, one world unit a screen pixel, the screen's bottom left
		// at the world's origin (touch deltas and pinch points come out in pixels).
		public static Camera Camera2D()
		{
			Camera camera = Camera(new Vector3(Screen.width / 2f, Screen.height / 2f, -10f), Vector3.zero);
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			return camera;
		}

		// A box the physics and the SE touch tests see: a MeshRenderer, a MeshFilter and a BoxCollider.
		public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, int layer = 0)
		{
			GameObject go = Kit.Object(name, parent, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
			go.transform.position = position;
			go.transform.localScale = size;
			go.layer = layer;
			return go;
		}

		// The demo's canvas (a root object of that name), made by the first who asks.
		public static Transform Canvas(string name = "Canvas")
		{
			GameObject found = GameObject.Find("/" + name);
			return found != null ? found.transform : Kit.Canvas(name).transform;
		}

		// A screen text that shows what the demo does, read again at the end of every frame.
		public static Readout Readout(Func<string> read, string canvas = "Canvas")
		{
			Readout readout = Kit.Text("Readout", Canvas(canvas)).gameObject.AddComponent<Readout>();
			readout.read = read;
			return readout;
		}

		public static string Format(Vector3 v)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);
		}

		public static string Format(float f)
		{
			return f.ToString("0.00", CultureInfo.InvariantCulture);
		}

		// The messages the SE framework sends to the object, listed on the screen.
		public static MessageBoard Board(GameObject target)
		{
			MessageBoard board = target.AddComponent<MessageBoard>();
			board.text = Kit.Text("Messages", Canvas());
			return board;
		}

		// Runs the action once the condition holds (checked every frame): the wiring of an object the game
		// makes at its start.
		public static void When(Func<bool> ready, Action then)
		{
			When when = Kit.Add<When>("When");
			when.ready = ready;
			when.then = then;
		}
	}

	// Runs its action once its condition holds, then goes.
	public class When : MonoBehaviour
	{
		public Func<bool> ready;
		public Action then;

		void Update()
		{
			if (!ready())
				return;
			then();
			Destroy(gameObject);
		}
	}

	// Read at the end of each frame, so it shows what the frame's OnGUI did too.
	public class Readout : MonoBehaviour
	{
		public Func<string> read;

		void OnEnable()
		{
			Engine.FrameEnded += Read;
		}

		void OnDisable()
		{
			Engine.FrameEnded -= Read;
		}

		void Read()
		{
			GetComponent<Text>().text = read();
		}
	}

	// Receives every message of SETouchable, SEDraggable, SEPinchable, SETappable and SEButton; the last ones
	// go on the screen. A repeated message is counted on its line, and a continuous one (a move) on its line
	// among the last three whatever it carries.
	public class MessageBoard : MonoBehaviour
	{
		public Text text;
		public readonly Dictionary<string, int> Counts = new Dictionary<string, int>();
		readonly List<(string key, string message, int count)> lines = new List<(string, string, int)>();
		static readonly HashSet<string> continuous = new HashSet<string> { "OnTouchMoved", "OnTouchIdle", "OnDraggingMoved", "OnPinch" };

		void Note(string message, string detail = "")
		{
			Counts[message] = Counts.TryGetValue(message, out int n) ? n + 1 : 1;
			bool moving = continuous.Contains(message);
			string key = moving ? message : message + detail;
			int at = lines.FindLastIndex(l => l.key == key);
			if (at >= 0 && (at == lines.Count - 1 || moving && at >= lines.Count - 3))
			{
				lines[at] = (key, message + " x" + (lines[at].count + 1) + detail, lines[at].count + 1);
			}
			else
			{
				lines.Add((key, message + detail, 1));
				if (lines.Count > 6)
					lines.RemoveAt(0);
			}
			text.text = string.Join("\n", lines.Select(l => l.message));
		}

		static string At(SETouch touch)
		{
			return " " + touch.fingerId + " " + DemoKit.Format(touch.position);
		}

		void OnTouchDown(SETouch touch) => Note("OnTouchDown", At(touch));
		void OnTouchUp(SETouch touch) => Note("OnTouchUp", At(touch));
		void OnTouchMoved(SETouch touch) => Note("OnTouchMoved", At(touch));
		void OnTouchCanceled(SETouch touch) => Note("OnTouchCanceled", At(touch));
		void OnTouchOver(SETouch touch) => Note("OnTouchOver", At(touch));
		void OnTouchOut(SETouch touch) => Note("OnTouchOut", At(touch));
		void OnTouchIdle(SETouch touch) => Note("OnTouchIdle");
		void OnDraggingStarted() => Note("OnDraggingStarted");
		void OnDraggingMoved(Vector3 delta) => Note("OnDraggingMoved", " " + DemoKit.Format(delta));
		void OnDraggingEnded(Vector3 speed) => Note("OnDraggingEnded", " " + DemoKit.Format(speed));
		void OnPinchStarted(SEPinch pinch) => Note("OnPinchStarted", " " + DemoKit.Format(pinch.defaultDistance));
		void OnPinch(SEPinch pinch) => Note("OnPinch", " " + DemoKit.Format(pinch.currentDistance) + " " + DemoKit.Format(pinch.angle));
		void OnPinchEnded(SEPinch pinch) => Note("OnPinchEnded");
		void OnTap(SETouch touch) => Note("OnTap");
		void OnMultiTap(SETouch touch) => Note("OnMultiTap");
		void OnTapAndHold(SETouch touch) => Note("OnTapAndHold");
		void ButtonClicked(SEButton button) => Note("ButtonClicked", " " + button.name);
	}

	// Counts the starts of the SEAppDataController scene in the app data: loaded at the start, saved at once.
	public class AppDataDemo : MonoBehaviour
	{
		public int starts;

		void Start()
		{
			SEAppDataController controller = SEApplication.GetAppComponent<SEAppDataController>();
			if (controller == null)
				controller = SEApplication.AddAppComponent<SEAppDataController>();
			else
				controller.LoadAppData();
			DemoAppDataV2 data = (DemoAppDataV2)controller.AppData.GetDataWrapper();
			data.Starts++;
			starts = data.Starts;
			controller.SaveAppData();
		}
	}

	// Shows the resolution bucket SEResolution2D gives the screen.
	public class ResolutionDemo : MonoBehaviour
	{
		public SEResolution2D resolution;

		void Awake()
		{
			resolution = SEApplication.GetAppComponent<SEResolution2D>() ?? SEApplication.AddAppComponent<SEResolution2D>();
		}
	}
}

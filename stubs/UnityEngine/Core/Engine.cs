// Stand-in for the Unity engine: the player loop. The host (player/) registers its scene builders, loads a
// scene and runs frames; each frame runs Start, FixedUpdate with the physics step, Update, invokes and
// coroutines, LateUpdate, OnGUI and the destroys due at its end, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float due;
			public float repeat;
		}

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Component> scripts = new List<Component>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<GameObject> building = new List<GameObject>();
		static readonly List<Component> held = new List<Component>();
		static int buildDepth;
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static float fixedAccumulator;

		// Seconds of game time per frame (the host's frame rate).
		public static float FrameDelta = 1f / 60f;

		public static string LoadedScene { get; private set; } = "";


		public static bool QuitRequested { get; internal set; }

		// Called after each frame; the host hooks in what must happen between frames.
		public static event Action FrameEnded;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static bool HasScene(string name)
		{
			return scenes.ContainsKey(name);
		}

		// Forgets every object, invoke, coroutine, input and time, so that a new run starts clean.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			scripts.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			building.Clear();
			held.Clear();
			buildDepth = 0;
			pendingScene = null;
			pendingOperation = null;
			fixedAccumulator = 0f;
			QuitRequested = false;
			LoadedScene = "";
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Application.Reset();
			RenderSettings.Reset();
			UnityEngine.EventSystems.HostPointer.Reset();
		}

		// Runs a builder with the lifecycle held: objects it creates get Awake and OnEnable once it is done,
		// with their fields wired, as objects of a loaded scene do.
		public static void Build(Action build)
		{
			buildDepth++;
			try
			{
				build();
			}
			finally
			{
				buildDepth--;
			}
			if (buildDepth == 0)
				Wake();
		}

		static void Wake()
		{
			Component[] added = held.ToArray();
			GameObject[] created = building.ToArray();
			held.Clear();
			building.Clear();
			foreach (Component c in added)
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy)
					continue;
				Awake(c);
				Enable(c);
			}
			foreach (GameObject go in created)
				if (!go.destroyed && go.activeInHierarchy)
					Activate(go, false);
		}

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
					DestroyNow(go);
			LoadedScene = name;
			Build(build);
		}

		internal static void RequestScene(string name, AsyncOperation operation)
		{
			pendingScene = name;
			pendingOperation = operation;
		}

		public static void Frame()
		{
			Time.BeginFrame(FrameDelta);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			Physics.BeginSteps();
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				ResumeCoroutines(y => y is WaitForFixedUpdate);
			}
			Physics.EndSteps(fixedAccumulator / Time.fixedDeltaTime);
			Broadcast("Update");
			RunInvokes();
			ResumeCoroutines(y => !(y is WaitForEndOfFrame) && !(y is WaitForFixedUpdate));
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();
			ResumeCoroutines(y => y is WaitForEndOfFrame);
			RunDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadScene(name);
				if (op != null)
					op.Complete();
			}
			Input.EndFrame();
			FrameEnded?.Invoke();
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameDelta));
			for (int i = 0; i < frames && !QuitRequested; i++)
				Frame();
		}

		// Lifecycle -----------------------------------------------------------------------------------

		internal static void Created(GameObject go)
		{
			if (buildDepth > 0)
				building.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			scripts.Add(c);
			if (buildDepth > 0)
				held.Add(c);
			if (buildDepth > 0 || !c.gameObject.activeInHierarchy)
				return;
			Awake(c);
			Enable(c);
		}

		static void Awake(Component c)
		{
			if (c.awoken || c.destroyed)
				return;
			c.awoken = true;
			Messages.Call(c, "Awake");
		}

		static void Enable(Component c)
		{
			if (c.destroyed || c.enableCalled || !c.awoken || !c.IsEnabled || !c.gameObject.activeInHierarchy)
				return;
			c.enableCalled = true;
			Messages.Call(c, "OnEnable");
		}

		static void Disable(Component c)
		{
			if (!c.enableCalled)
				return;
			c.enableCalled = false;
			Messages.Call(c, "OnDisable");
		}

		// Awake (first time) and OnEnable for every component of the subtree that is now active.
		static void Activate(GameObject go, bool onlyIfHeld)
		{
			if (go.destroyed || !go.activeInHierarchy || (onlyIfHeld && buildDepth > 0))
				return;
			foreach (Component c in go.components.ToArray())
			{
				Awake(c);
				if (go.activeInHierarchy)
					Enable(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Activate(child.gameObject, onlyIfHeld);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				Deactivate(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				Disable(c);
				if (c is MonoBehaviour b)
					StopCoroutines(b, x => true);
			}
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (buildDepth > 0)
			{
				if (now && !building.Contains(go))
					building.Add(go);
				return;
			}
			if (now && !wasActive)
				Activate(go, true);
			else if (!now && wasActive)
				Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (buildDepth > 0 || b.owner == null || !b.gameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Enable(b);
			else
				Disable(b);
		}

		static bool Runs(Component c)
		{
			return !c.destroyed && c.awoken && c.IsEnabled && c.gameObject.activeInHierarchy;
		}

		static void RunStarts()
		{
			foreach (Component c in scripts.ToArray())
			{
				if (c.started || !Runs(c))
					continue;
				c.started = true;
				Messages.Call(c, "Start");
			}
		}

		// The message's method per script type, so that a frame asks each type once, not each script.
		static readonly Dictionary<string, Dictionary<Type, MethodInfo>> messageMethods = new Dictionary<string, Dictionary<Type, MethodInfo>>();

		static void Broadcast(string message)
		{
			if (!messageMethods.TryGetValue(message, out Dictionary<Type, MethodInfo> methods))
				messageMethods[message] = methods = new Dictionary<Type, MethodInfo>();
			foreach (Component c in scripts.ToArray())
			{
				Type type = c.GetType();
				if (!methods.TryGetValue(type, out MethodInfo m))
					methods[type] = m = Messages.FindParameterless(type, message);
				if (m != null && c.started && Runs(c))
					Messages.Invoke(c, m, null);
			}
		}

		// Physics callbacks and other engine messages for one component (an active, enabled script).
		internal static void Notify(Component c, string message, object argument)
		{
			// A disabled script is skipped in this stub, whereas Unity also sends collision and
			// trigger messages to scripts that are disabled.
			if (c.destroyed || !(c is MonoBehaviour) || !c.IsEnabled || !c.gameObject.activeInHierarchy)
				return;
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != message)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					Messages.Invoke(c, m, null);
				else if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(argument))
					Messages.Invoke(c, m, new object[] { argument });
				else
					continue;
				return;
			}
		}

		// Invokes -------------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			if (Messages.FindParameterless(target.GetType(), method) == null)
			{
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToArray())
			{
				if (!invokes.Contains(entry))
					continue;
				if (entry.target.destroyed)
				{
					invokes.Remove(entry);
					continue;
				}
				if (entry.repeat > 0f)
					entry.due += entry.repeat;
				else
					invokes.Remove(entry);
				Messages.Call(entry.target, entry.method);
			}
		}

		// Coroutines ----------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.finished = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
			{
				c.finished = true;
				coroutines.Remove(c);
			}
		}

		static bool Ready(Coroutine c)
		{
			object y = c.waitingFor;
			if (y is WaitForSeconds w)
				return Time.time >= c.waitStart + w.seconds;
			if (y is AsyncOperation op)
				return op.isDone;
			if (y is Coroutine other)
				return other.finished;
			return true;
		}

		static void ResumeCoroutines(Func<object, bool> phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.finished || c.startedFrame == Time.frameCount && !(c.waitingFor is WaitForEndOfFrame))
					continue;
				if (!phase(c.waitingFor) || !Ready(c))
					continue;
				Step(c);
			}
		}

		// Runs the coroutine until its next yield.
		static void Step(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				if (c.owner.destroyed)
					break;
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingFor = y;
				c.waitStart = Time.time;
				c.startedFrame = Time.frameCount;
				return;
			}
			c.finished = true;
			coroutines.Remove(c);
		}

		// Destroys ------------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float due)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.time)
					continue;
				destroys.Remove(d);
				if (!d.Key.destroyed)
					DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			// Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
			// a Transform and logs an error instead.
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				go.transform.DetachFromParent();
				go.MarkDestroyed();
			}
			else if (obj is Transform t)
				DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
				obj.MarkDestroyed();
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			Disable(c);
			if (c.awoken)
				Messages.Call(c, "OnDestroy");
			if (c is MonoBehaviour b)
			{
				CancelInvokes(b, null);
				StopCoroutines(b, x => true);
			}
			scripts.Remove(c);
			c.MarkDestroyed();
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float waitStart;
		internal int startedFrame = -1;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }

		public float progress { get; private set; }

		internal void Complete()
		{
			isDone = true;
			progress = 1f;
		}
	}
}

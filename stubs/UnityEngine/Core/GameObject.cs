// Stand-in for the Unity engine: UnityEngine.GameObject, with components, activation, tags, layers,
// search by name and messages sent by method name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every living GameObject, in order of creation.
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroyOnLoad;
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			all.Add(this);
			Engine.Created(this);
			if (components.Contains(typeof(RectTransform)))
				AttachComponent(new RectTransform());
			else
				AttachComponent(new Transform());
			foreach (Type type in components)
				if (type != typeof(Transform) && type != typeof(RectTransform))
					AddComponent(type);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any string is kept as the tag in this stub, unlike Unity, which throws for a tag that is
		/// not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is kept as the layer in this stub; Unity logs an error for a layer outside 0 to
		/// 31 and does not take it.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed)
					return false;
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActivationChanged(this, was);
		}

		internal void AttachComponent(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform))
			{
				if (!(transform is RectTransform))
					transform.BecomeRect();
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.CollectInChildren(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && o == null))
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
				received |= Messages.Send(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object parameter)
		{
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in transform.children.ToArray())
				received |= child.gameObject.Broadcast(methodName, parameter);
			return received;
		}

		// Finds an active object by name, or by a path of names ("Canvas/Menu/Start"; a leading '/' means a root).
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool rootOnly = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject go in all.ToArray())
				{
					if (go.destroyed || !go.activeInHierarchy || go.name != parts[0])
						continue;
					if (rootOnly && go.transform.parent != null)
						continue;
					Transform found = go.transform.Find(string.Join("/", parts.Skip(1)));
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
				return null;
			}
			return all.FirstOrDefault(go => !go.destroyed && go.name == name && go.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder:
					go.AddComponent<CapsuleCollider>();
					break;
				case PrimitiveType.Plane:
				case PrimitiveType.Quad:
					go.AddComponent<MeshCollider>();
					break;
				default:
					go.AddComponent<BoxCollider>();
					break;
			}
			return go;
		}

		internal override void MarkDestroyed()
		{
			base.MarkDestroyed();
			all.Remove(this);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5
	}
}

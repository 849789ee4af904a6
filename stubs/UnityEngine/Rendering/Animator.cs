// Stand-in for the Unity engine: Animator (its parameters kept as data, no animation played) and
// RuntimeAnimatorController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		// A blank controller asset (for the host's builders).
		protected RuntimeAnimatorController()
		{
		}
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController controller;
		// Runtime state, not serialized: a copy starts with fresh parameters, as in Unity.
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				// Another controller starts over with its own parameters.
				if (!ReferenceEquals(controller, value))
					parameters.Clear();
				controller = value;
			}
		}

		T Get<T>(string name)
		{
			return name != null && parameters.TryGetValue(name, out object v) && v is T t ? t : default(T);
		}

		void Set(string name, object value)
		{
			if (name != null)
				parameters[name] = value;
		}

		public void SetBool(string name, bool value)
		{
			Set(name, value);
		}

		public bool GetBool(string name)
		{
			return Get<bool>(name);
		}
	}
}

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

		// Host-side: a controller with a name, as an asset of the project.
		public RuntimeAnimatorController(string name)
		{
			this.name = name;
		}
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController controller;
		// Runtime state, not serialized: a copy starts with fresh parameters, as in Unity.
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string state = "";

		public float speed { get; set; } = 1f;

		public bool applyRootMotion { get; set; }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				// Another controller starts over with its own parameters.
				if (!ReferenceEquals(controller, value))
				{
					parameters.Clear();
					state = "";
				}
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

		// Also reads a trigger: set until reset (no transition consumes it here).
		public bool GetBool(string name)
		{
			return Get<bool>(name);
		}

		public void SetFloat(string name, float value)
		{
			Set(name, value);
		}

		public float GetFloat(string name)
		{
			return Get<float>(name);
		}

		public void SetInteger(string name, int value)
		{
			Set(name, value);
		}

		public int GetInteger(string name)
		{
			return Get<int>(name);
		}

		public void SetTrigger(string name)
		{
			Set(name, true);
		}

		public void ResetTrigger(string name)
		{
			Set(name, false);
		}

		// The state asked for is remembered; nothing is animated.
		public void Play(string stateName)
		{
			state = stateName ?? "";
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Play(stateName);
		}
	}
}

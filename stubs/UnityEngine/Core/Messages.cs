// Stand-in for the Unity engine: finds and calls script methods by name, as Unity does for its messages
// (Awake, Update, ...), SendMessage and Invoke. Private methods count; a method declared lower in the class
// hierarchy hides one of the same name above it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The instance methods of that name, from the most derived class that declares one.
		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				List<MethodInfo> here = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition)
						here.Add(m);
				if (here.Count > 0)
				{
					found = here.ToArray();
					break;
				}
			}
			cache[(type, name)] = found;
			return found;
		}

		// The parameterless method of that name (what Unity's messages and Invoke call).
		internal static MethodInfo FindParameterless(Type type, string name)
		{
			foreach (MethodInfo m in Find(type, name))
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		// Calls a parameterless message if the component has it; an exception is logged, as Unity does.
		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindParameterless(c.GetType(), name);
			if (m != null)
				Invoke(c, m, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Picks the overload that takes the value (one parameter), or none (the value is dropped).
		static MethodInfo Pick(Type type, string name, object value, out object[] args)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Find(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					none = none ?? m;
				else if (ps.Length == 1)
				{
					Type p = ps[0].ParameterType;
					bool fits = value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value);
					if (fits)
						one = one ?? m;
				}
			}
			if (one != null && (value != null || none == null))
			{
				args = new object[] { value };
				return one;
			}
			args = null;
			return none;
		}

		// SendMessage to every enabled script of an active object; true when one received it.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour) || !c.IsEnabled)
					continue;
				MethodInfo m = Pick(c.GetType(), name, value, out object[] args);
				if (m == null)
					continue;
				received = true;
				Invoke(c, m, args);
			}
			return received;
		}
	}
}

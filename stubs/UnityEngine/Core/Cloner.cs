// Stand-in for the Unity engine: Instantiate's deep clone. A GameObject hierarchy is copied with its
// components; a script's serialized fields (public or [SerializeField], of serializable types) are copied,
// an engine component's data fields likewise, and references into the cloned hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			Engine.Build(() =>
			{
				copy = CopyHierarchy(source, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, (Component)pair.Value, map);
					if (pair.Key is Behaviour b)
						((Behaviour)pair.Value).enabled = b.enabled;
				}
				Transform t = copy.transform;
				if (parent != null)
					t.SetParent(parent, worldStays);
				if (position.HasValue)
					t.position = position.Value;
				if (rotation.HasValue)
					t.rotation = rotation.Value;
			});
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			if (source.transform is RectTransform)
				copy.AddComponent<RectTransform>();
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			Transform from = source.transform, to = copy.transform;
			to.localPos = from.localPos;
			to.localRot = from.localRot;
			to.localScl = from.localScl;
			map[from] = to;
			if (from is RectTransform rect)
				CopyFields(rect, to, map);
			if (!source.activeSelf)
				copy.SetActive(false);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(cc);
				map[c] = cc;
				Engine.ComponentAdded(cc);
			}
			foreach (Transform child in from.children)
			{
				GameObject childCopy = CopyHierarchy(child.gameObject, map);
				childCopy.transform.SetParent(to, false);
			}
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
						continue;
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						continue;
					if (!engine && !Serializable(f.FieldType))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engine));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (IsEngineType(t))
				return true;
			return t.IsSerializable && !t.IsGenericType;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
		{
			// A null field of a [Serializable] class type stays null in the clone here. Unity's
			// serializer does not keep null for such a field; it gives the clone a new default
			// instance.
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate)
				return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, engine), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
					copy.Add(CopyValue(item, map, engine));
				return copy;
			}
			if (t.IsValueType)
				return value;
			if (engine || t.IsSerializable)
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Fields))
						if (!f.IsLiteral && !f.IsNotSerialized)
							f.SetValue(copy, CopyValue(f.GetValue(value), map, engine));
				return copy;
			}
			return value;
		}

		// Instantiate of an asset (a material, a texture, ...): a copy of its fields.
		static Object CloneAsset(Object original)
		{
			Object copy = original.Copy();
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}

// Part of the UnityEngine stand-in: Instantiate's copy of an object tree with its components' fields
// (references into the copied tree point to the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		internal static GameObject CloneTree(GameObject original, Transform parent) => CloneTree(original, parent, null, out _);

		internal static GameObject CloneTree(GameObject original, Transform parent, Component wanted, out Component mapped)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			// A copy of a placeholder is a placeholder of its own: its depth counts from its root again.
			GameObject copy = CopyNode(original, parent, map, pairs, original.isPlaceholder ? original.PlaceholderDepth : 0);
			copy.name = original.name + "(Clone)";
			if (parent == null)
			{
				copy.transform.localPosition = original.transform.position;
				copy.transform.localRotation = original.transform.rotation;
			}
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			mapped = wanted != null && map.TryGetValue(wanted, out Object m) ? (Component)m : null;
			if (copy.activeInHierarchy) copy.PropagateActive(true);
			return copy;
		}

		static GameObject CopyNode(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs, int rootDepth)
		{
			GameObject copy = new GameObject(source.name, false, parent);
			copy.PlaceholderDepth = source.isPlaceholder ? source.PlaceholderDepth - rootDepth : source.PlaceholderDepth;
			copy.layer = source.layer;
			copy.tag = source.tag;
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			Transform st = source.transform, ct = copy.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (Component c in source.ComponentList)
			{
				if (c is Transform) continue;
				Component cc = copy.AddComponentQuiet(c.GetType());
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
				map[c] = cc;
				pairs.Add((c, cc));
			}
			foreach (Transform child in st.Children()) CopyNode(child.gameObject, ct, map, pairs, rootDepth);
			return copy;
		}

		static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			// Unity copies serialized fields; the engine's own stand-ins (NGUI ...) keep their state in plain
			// private fields, so all of theirs are copied too (events and delegates aside).
			HashSet<FieldInfo> seen = new HashSet<FieldInfo>(Placeholders.SerializedFields(type));
			foreach (FieldInfo f in seen) yield return f;
			for (Type t = type; t != null && t.Assembly == typeof(Object).Assembly && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!seen.Contains(f) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
				}
			}
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object copy) ? copy : o;
				case Array array:
					Array arrayCopy = (Array)array.Clone();
					for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
					return arrayCopy;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					IList listCopy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) listCopy.Add(CopyValue(item, map));
					return listCopy;
				// Any other value is shared with the original, including an instance of a
				// serializable class, which Unity copies on Instantiate.
				default:
					return value;
			}
		}
	}
}

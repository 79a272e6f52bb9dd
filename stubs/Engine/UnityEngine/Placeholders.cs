// Part of the UnityEngine stand-in: blank placeholders for art and prefabs that would come from the editor or
// an asset bundle (see ARCHITECTURE.md "The engine stand-in").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int ArtListLength = 8;

		/// <summary>
		/// A placeholder object's answer to GetComponent: a blank T added to it (class Component types only;
		/// of the transforms only the UI's RectTransform, beside the object's own transform).
		/// </summary>
		internal static Component AddFor(GameObject go, Type type)
		{
			if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform)) return null;
			return go.AddComponent(type);
		}

		/// <summary>Fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
				}
			}
		}

		static bool IsObjectType(Type t) => t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t));

		/// <summary>Gives a component added to a placeholder blank placeholders for its unset Component/GameObject fields (children of its object); an Animation gets a blank clip.</summary>
		internal static void Fill(Component c)
		{
			GameObject go = c.gameObject;
			if (c is Animation animation && animation.clip == null) animation.clip = new AnimationClip { name = go.name };
			if (go.PlaceholderDepth >= GameObject.MaxPlaceholderDepth) return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(c);
				if (ft.IsArray && IsObjectType(ft.GetElementType()))
				{
					if (value == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					continue;
				}
				if (ft.IsArray && typeof(Texture).IsAssignableFrom(ft.GetElementType()))
				{
					// A list of pictures (one per entry of a list): blank ones, as many as a list may show.
					if (value == null)
					{
						Array art = Array.CreateInstance(ft.GetElementType(), ArtListLength);
						for (int i = 0; i < art.Length; i++) art.SetValue(Asset(ft.GetElementType(), f.Name + i), i);
						f.SetValue(c, art);
					}
					continue;
				}
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsObjectType(ft.GetGenericArguments()[0]))
				{
					if (value == null) f.SetValue(c, Activator.CreateInstance(ft));
					continue;
				}
				if (value is Object o && o) continue;
				if (ft == typeof(GameObject))
				{
					f.SetValue(c, go.CreatePlaceholderChild(f.Name));
				}
				else if (ft == typeof(Transform))
				{
					f.SetValue(c, go.CreatePlaceholderChild(f.Name).transform);
				}
				else if (ft.IsClass && !ft.IsAbstract && !ft.ContainsGenericParameters && typeof(Component).IsAssignableFrom(ft))
				{
					f.SetValue(c, go.CreatePlaceholderChild(f.Name).AddComponent(ft));
				}
			}
		}

		/// <summary>A blank asset of the type: a placeholder prefab, texture, sprite, audio clip ... (null for text).</summary>
		internal static Object Asset(Type type, string name)
		{
			if (type == typeof(TextAsset) || type == typeof(Object)) return null;
			if (type == typeof(GameObject)) return GameObject.CreatePlaceholder(name);
			if (typeof(Component).IsAssignableFrom(type)) return GameObject.CreatePlaceholder(name).GetComponent(type);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Sprite))
			{
				Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
				s.name = name;
				return s;
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}
	}
}

// Stand-in for UnityEngine.Resources and TextAsset: reads files from a `Resources` folder beside the running
// program (with or without an extension); art that has no file loads as a blank placeholder, a prefab
// whose layout the host lays out (Prefabs) loads as that layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// Prefabs the editor would have laid out, by Resources path, built by the program that plays the
		/// editor's part (the host); any other prefab loads as a blank placeholder.
		/// </summary>
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

		internal static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(full);
			return Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
		}

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			string name = Path.GetFileName(path);
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
			{
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			if (type == typeof(GameObject) && Prefabs.TryGetValue(path, out Func<GameObject> build))
			{
				return build();
			}
			return Placeholders.Asset(type, name);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			T one = Load<T>(path);
			return one == null ? new T[0] : new[] { one };
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		public TextAsset() : this(new byte[0])
		{
		}

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
		{
		}

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public byte[] bytes => _bytes;

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() => text;
	}
}

// Stand-in for UnityEngine.Resources and TextAsset: reads files from a `Resources` folder beside the running
// program (with or without an extension); art that has no file loads as a blank placeholder.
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

		internal static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(full);
			return Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
		}

		static readonly Dictionary<string, Object> _prefabs = new Dictionary<string, Object>();

		/// <summary>
		/// Not Unity: gives the prefab at a path a layout of its own (what the editor would have set up), in place of a
		/// blank placeholder. The host adds the few layouts the game's code needs.
		/// </summary>
		public static void AddPrefab(string path, GameObject prefab) => _prefabs[path] = prefab;

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			if (_prefabs.TryGetValue(path, out Object prefab) && type.IsInstanceOfType(prefab)) return prefab;
			string file = FindFile(path);
			string name = Path.GetFileName(path);
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
			{
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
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

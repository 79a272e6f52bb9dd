// Stand-in for UnityEngine.PlayerPrefs: values kept in playerprefs.json under Application.persistentDataPath;
// Save() writes the file, so a restart keeps them.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JToken> _values;
		static readonly object _lock = new object();

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Dictionary<string, JToken> Values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, JToken>();
				if (File.Exists(FilePath))
				{
					JObject saved = JObject.Parse(File.ReadAllText(FilePath));
					foreach (var pair in saved) _values[pair.Key] = pair.Value;
				}
				return _values;
			}
		}

		/// <summary>Drops unsaved values and reads the file again on next use (a restart).</summary>
		internal static void Reload()
		{
			lock (_lock) _values = null;
		}

		public static bool HasKey(string key)
		{
			lock (_lock) return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (_lock) Values.Remove(key);
		}

		public static void DeleteAll()
		{
			lock (_lock) Values.Clear();
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, JTokenType.Integer, defaultValue);
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, JTokenType.Float, defaultValue);
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, JTokenType.String, defaultValue);

		static void Set(string key, JToken value)
		{
			lock (_lock) Values[key] = value;
		}

		static T Get<T>(string key, JTokenType type, T defaultValue)
		{
			lock (_lock)
			{
				return Values.TryGetValue(key, out JToken v) && v.Type == type ? v.ToObject<T>() : defaultValue;
			}
		}

		/// <summary>
		/// Only this writes the file here; Unity also saves PlayerPrefs on its own when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			lock (_lock)
			{
				if (_values == null) return;
				JObject o = new JObject();
				foreach (var pair in _values) o[pair.Key] = pair.Value;
				File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
			}
		}
	}
}

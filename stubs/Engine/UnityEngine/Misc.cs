// Stand-in for small UnityEngine statics: SystemInfo, Caching, JsonUtility (over Newtonsoft.Json, with
// Unity's rule: public and [SerializeField] fields only).
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel => "Desktop";
		public static string deviceName => Environment.MachineName;
		/// <summary>
		/// Gives the machine name, unlike Unity, which returns an identifier taken from the
		/// hardware.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		/// <summary>
		/// Fixed here, unlike Unity, which reports the device's memory in megabytes.
		/// </summary>
		public static int systemMemorySize => 4096;
	}

	public static class Caching
	{
		public static bool ready => true;

		/// <summary>
		/// Clears nothing in this stub, unlike Unity, which deletes the cached asset bundles.
		/// </summary>
		public static bool CleanCache() => true;
	}

	public static class JsonUtility
	{
		sealed class FieldsOnly : DefaultContractResolver
		{
			protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				System.Collections.Generic.List<MemberInfo> members = new System.Collections.Generic.List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) members.Add(f);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);

		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _settings);

		public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Tutorial
{
	/// <summary>
	/// Reads a tutorial progress list sent either as an array or as an object keyed by tutorial
	/// (the values taken in order); anything else is an empty list.
	/// </summary>
	public class ProgressListConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(List<TutorialProgress>);
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JToken token = JToken.Load(reader);
			IEnumerable<JToken> items = token is JArray ? token.Children() : token is JObject ? ((JObject)token).Properties().Select(each => each.Value) : Enumerable.Empty<JToken>();
			return items.Select(each => each.ToObject<TutorialProgress>(serializer)).ToList();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}

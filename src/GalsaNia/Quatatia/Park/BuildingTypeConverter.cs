using System;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Reads a building type from its JSON string (an unknown name throws) and writes its string.
	/// </summary>
	public class BuildingTypeConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(BuildingType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			return (BuildingType)reader.Value.ToString();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((BuildingType)value).TypeString);
		}
	}
}

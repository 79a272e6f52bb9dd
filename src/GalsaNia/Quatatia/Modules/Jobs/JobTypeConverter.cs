using System;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Jobs
{
	/// <summary>
	/// Reads a job type from its JSON name ("food", "keeper" ...) and writes its name.
	/// </summary>
	public class JobTypeConverter : JsonConverter
	{
		#region Public Methods

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(JobType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			return (JobType)reader.Value.ToString();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((JobType)value).Name);
		}

		#endregion
	}
}

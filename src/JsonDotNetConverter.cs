/*
 * Wraps Newtonsoft Json.NET so that every serialize, deserialize and populate call uses the same
 * custom converters, created once in the constructor.
 */
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

public class JsonDotNetConverter : IJsonConverter
{
	private List<JsonConverter> _customConverters;

	public JsonDotNetConverter()
	{
		_customConverters = new List<JsonConverter>();
		_customConverters.Add(new BoolConverter());
		_customConverters.Add(new RewardConverter());
		_customConverters.Add(new DeltaTimeConverter());
		_customConverters.Add(new BuildingTypeConverter());
		_customConverters.Add(new JobTypeConverter());
		_customConverters.Add(new BalanceConverter());
		_customConverters.Add(new XpReceivedConverter());
		_customConverters.Add(new ProgressListConverter());
		_customConverters.Add(new VOBoosterCardConverter());
	}

	public T DeserializeObject<T>(string text)
	{
		return JsonConvert.DeserializeObject<T>(text, _customConverters.ToArray());
	}

	public string SerializeObject(object value)
	{
		return JsonConvert.SerializeObject(value, _customConverters.ToArray());
	}

	/// <summary>
	/// Replace makes the serializer build new objects and collections instead of filling the
	/// existing ones that Auto reuses.
	/// </summary>
	public void PopulateObject(object data, string value, bool replaceValues = false)
	{
		JsonConvert.PopulateObject(value, data, new JsonSerializerSettings()
			{
				Converters = _customConverters,
				ObjectCreationHandling = replaceValues ? ObjectCreationHandling.Replace : ObjectCreationHandling.Auto
			});
	}
}

/// <summary>
/// Reads booleans that may arrive as numbers or strings. A true/false token is kept, integer 1
/// (long, int or short) or the string "1" gives true, and anything else, including null, 0 or the
/// string "true", gives false. Writing always emits a JSON boolean.
/// </summary>
public class BoolConverter : JsonConverter
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue((bool) value);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
		JsonSerializer serializer)
	{
		return reader.Value is bool ? reader.Value : reader.Value is long ? (long) reader.Value == 1 : reader.Value is int ? (int) reader.Value == 1 : reader.Value is short ? (short) reader.Value == 1 : reader.Value is string ? reader.Value.ToString() == "1" : false;
	}

	/// <summary>
	/// Only plain bool is claimed, so nullable bool properties keep the default handling.
	/// </summary>
	public override bool CanConvert(Type objectType)
	{
		return (objectType == typeof (bool));
	}
}

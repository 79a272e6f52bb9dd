/*
 * Reads a booster card from a JSON object. It looks up the card whose id is given in the card
 * manager and copies the optional parts and revealed values onto the wrapper; writing JSON is not
 * supported.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// Reads a booster card {id, parts?, revealed?} as the catalog card of that id.
	/// </summary>
	public class VOBoosterCardConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(VOBoosterCard);
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject data = JObject.Load(reader);
			// A missing "id" makes the int cast throw.
			ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard((int)data["id"]);
			// A missing "parts" leaves the override null, so the card's own parts show; a missing
			// "revealed" reads as false.
			return new VOBoosterCard(card)
			{
				parts = (int?)data["parts"],
				Revealed = data["revealed"] != null && (bool)data["revealed"],
			};
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}

/*
 * Converter used when deserializing VOPrice from JSON. An empty object yields null, and any other
 * object yields a new VOPrice.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment {
	public class PriceConverter : JsonCreationConverter<VOPrice>
	{
		protected override VOPrice Create(System.Type objectType, JObject jObject) {
			if (jObject.Count > 0) {
				return new VOPrice();
			}

			return null;
		}
		
		/// <summary>
		/// Looks for the field inside the nested "value" object, not at the top level, and returns
		/// false when "value" is not an object.
		/// </summary>
		bool FieldExists(string fieldName, JObject jObject) {
			JToken token = jObject["value"];
			if (token is JObject) {
				return ((JObject)token)[fieldName] == null ? false : true;
			}
			return false;
		}
	}

}

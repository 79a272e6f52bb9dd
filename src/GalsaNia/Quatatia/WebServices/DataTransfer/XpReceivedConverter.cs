/*
 * Json.NET converter for ReceivedXp. It turns a bare 0 or a null token into a null reference and
 * passes every other token to the base JsonCreationConverter.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    using System;
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.User;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class XpReceivedConverter : JsonCreationConverter<ReceivedXp>
    {
        public XpReceivedConverter()
        {
        }

        protected override ReceivedXp Create(Type objectType, JObject jObject)
        {
            return new ReceivedXp();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // Json.NET boxes integer tokens as long, so the type check must come before unboxing.
            // A 0 that arrives as a string or a float does not match here and falls through to the
            // base reader.
            if (reader.TokenType == JsonToken.Integer && reader.Value is long && (long) reader.Value == 0)
            {
                return null;
            }

            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}

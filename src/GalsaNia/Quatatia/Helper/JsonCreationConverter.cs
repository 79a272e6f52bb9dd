/*
 * Base for Newtonsoft.Json converters that choose which object to build from the JSON content.
 * ReadJson loads the object, asks Create for an instance, then lets the serializer populate it.
 * Writing is disabled.
 */
namespace GalsaNia.Quatatia.Helper
{
    using System;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches T and any type assignable to it.
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            // A JSON null yields null without calling Create; any other non-object token makes
            // JObject.Load throw.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject jObject = JObject.Load(reader);
            T target = this.Create(objectType, jObject);
            // Populate needs a fresh reader over the loaded JObject, because Load already consumed
            // the original reader.
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanWrite
        {
            get
            {
                // With CanWrite false the serializer writes these types itself and doesn't call
                // WriteJson.
                return false;
            }
        }

        protected abstract T Create(Type objectType, JObject jObject);
    }
}

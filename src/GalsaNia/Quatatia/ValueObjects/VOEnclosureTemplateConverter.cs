/*
 * Reads an enclosure template from JSON by hand, walking the tokens in sequence and filling a
 * fresh VOEnclosureTemplate. The last property name seen decides which field a value goes to.
 * Numeric fields accept both string and integer tokens. Create returns a blank instance as well.
 */
namespace GalsaNia.Quatatia.ValueObjects
{
    using System;
    using System.Collections.Generic;
    using GalsaNia.Core.WebServices.JsonRPC;
    using GalsaNia.Quatatia.Helper;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class VOEnclosureTemplateConverter : JsonCreationConverter<VOEnclosureTemplate>
    {
        private static Dictionary<string, int> reading;

        private static Dictionary<string, int> writing;

        public VOEnclosureTemplateConverter ()
        {
        }

        /// <summary>
        /// Returns an empty template with every field at its default.
        /// </summary>
        protected override VOEnclosureTemplate Create (Type objectType, JObject jObject)
        {
            return new VOEnclosureTemplate ();
        }

        /// <summary>
        /// Example: {"id":"5","free_space":3} gives PropertyName id, then String "5" sets id to 5,
        /// then PropertyName free_space, then Integer 3 sets free_space to 3, then EndObject stops
        /// the loop. Keys that are not listed below are read past and ignored.
        /// </summary>
        public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var target = new VOEnclosureTemplate ();

            string propertyName = string.Empty;
            while (reader.Read ()) {
                // Tokens without a value, such as StartObject, EndObject and JSON null, are
                // skipped. A null value therefore leaves its field at the default.
                if (reader.Value != null) {
                    if (reader.TokenType == JsonToken.PropertyName) {
                        propertyName = reader.Value.ToString ();
                    }

                    // Numbers sent as strings are parsed. Non-numeric text makes int.Parse or
                    // uint.Parse throw, and the exception leaves ReadJson.
                    if (reader.TokenType == JsonToken.String) {
                        switch (propertyName) {
                        case "id":
                            target.id = int.Parse (reader.Value.ToString ());
                            break;
                        case "card_id":
                            target.card_id = int.Parse (reader.Value.ToString ());
                            break;
                        // game_object_type is taken only from string tokens. An integer under that
                        // key matches no case in the integer branch.
                        case "game_object_type":
                            target.game_object_type = reader.Value.ToString ();
                            break;
                        case "enclosure_types":
                            target.enclosure_types = uint.Parse (reader.Value.ToString ());
                            break;
                        case "free_space":
                            target.free_space = int.Parse (reader.Value.ToString ());
                            break;
                        // The JSON key xp_factor fills the xpFactor property.
                        case "xp_factor":
                            target.xpFactor = int.Parse (reader.Value.ToString ());
                            break;
                        default:
                            break;
                        }
                    } else if (reader.TokenType == JsonToken.Integer) {
                        switch (propertyName) {
                        case "id":
                            target.id = int.Parse (reader.Value.ToString ());
                            break;
                        case "card_id":
                            target.card_id = int.Parse (reader.Value.ToString ());
                            break;
                        case "enclosure_types":
                            target.enclosure_types = uint.Parse (reader.Value.ToString ());
                            break;
                        case "free_space":
                            target.free_space = int.Parse (reader.Value.ToString ());
                            break;
                        case "xp_factor":
                            target.xpFactor = int.Parse (reader.Value.ToString ());
                            break;
                        default:
                            break;
                        }
                    }
                }

                // Stopping on EndObject leaves the reader on the object's closing token, which is
                // where Json.NET expects a converter to finish.
                if (reader.TokenType == JsonToken.EndObject) {
                    break;
                }
            }

            return target;
        }
    }
}

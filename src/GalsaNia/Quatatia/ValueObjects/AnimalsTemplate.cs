/*
 * Describes the shared template of an animal type and reads it from JSON with a hand-written
 * converter. VOAnimalsTemplate adds animal-specific figures to its park-object base: need values,
 * enclosure type values, space and roommate limits, breeding figures, popularity and growth links
 * to other template ids. VOAnimalTemplateConverter walks the tokens of one flat object. It accepts
 * numbers either as JSON numbers or as quoted text, takes text fields only from string tokens, and
 * ignores any property name it does not match.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// Because of the converter attribute, Json.NET routes deserialization of this type through
    /// VOAnimalTemplateConverter, so only the property names the converter matches are ever filled.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(VOAnimalTemplateConverter))]
    [JsonObject]
    public class VOAnimalsTemplate : VOParkObjectTemplate
    {
        public VOAnimalsTemplate()
        {

        }

        public int animal_id { get; set; }
        public float need_food { get; set; }
        public float need_fun { get; set; }
        public float need_care { get; set; }
        public float need_xp { get; set; }
        public string species { get; set; }
        /// <summary>
        /// The enclosure type values are unsigned, so the converter reads them with uint.Parse, and
        /// a negative number throws OverflowException.
        /// </summary>
        public uint allowed_enclosure_types { get; set; }
        public uint allowed_guild_enclosure_types { get; set; }
        public int required_space { get; set; }
        public int max_roommates { get; set; }
        public int breeding_prob { get; set; }
        public int breeding_duration { get; set; }
        public int breeding_price { get; set; }
        public int breeding_fodder_premium { get; set; }
        public int popularity { get; set; }
        public string favored_by { get; set; }
        /// <summary>
        /// parent_id and grow_to_id are nullable; they stay null when the JSON value is null or the
        /// property is absent, since the converter skips null values.
        /// </summary>
        public int? parent_id { get; set; }
        public int? grow_to_id { get; set; }
        /// <summary>
        /// grow_stage, like species and favored_by, is read only from string tokens.
        /// </summary>
        public string grow_stage { get; set; }
        public int grow_up_time { get; set; }
        public uint allowed_enclosure_building_types { get; set; }
    }

    public class VOAnimalTemplateConverter : JsonCreationConverter<VOAnimalsTemplate>
    {
        /// <summary>
        /// Returns an empty template without reading the JObject; ReadJson below creates its own
        /// instance and does not call this method.
        /// </summary>
        protected override VOAnimalsTemplate Create(Type objectType, Newtonsoft.Json.Linq.JObject jObject)
        {
            return new VOAnimalsTemplate();
        }

        // Custom deserialize - converter otherwise tryes to get it as from JSON object
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Each call reads one object and returns a new template, ignoring existingValue and
            // the serializer. Fields that are missing, null or not matched keep their defaults.
            var data = new VOAnimalsTemplate();
            // Last seen property name; each value token is matched against it until the next name
            // replaces it.
            var propertyName = string.Empty;
            // Json.NET calls ReadJson with the reader on the object's StartObject, so the first
            // Read moves onto the first property name.
            while (reader.Read())
            {
                // Tokens without a Value, such as StartObject, EndObject and JSON null, are passed
                // over here.
                if (reader.Value != null)
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        propertyName = reader.Value.ToString();
                    }

                    // String tokens: numbers sent as text are parsed, and text fields are copied.
                    // The need values use the invariant culture, so "0.5" reads as 0.5f regardless
                    // of locale. int.Parse throws FormatException for text such as "" or "1.5".
                    if (reader.TokenType == JsonToken.String)
                    {
                        if (propertyName == "id")
                        {
                            data.id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "card_id")
                        {
                            data.card_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "game_object_type")
                        {
                            // game_object_type is copied only from a string token; a numeric value
                            // for it is ignored.
                            data.game_object_type = reader.Value.ToString();
                        }
                        else if (propertyName == "animal_id")
                        {
                            data.animal_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "need_food")
                        {
                            data.need_food = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "need_fun")
                        {
                            data.need_fun = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "need_care")
                        {
                            data.need_care = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "need_xp")
                        {
                            data.need_xp = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "species")
                        {
                            data.species = reader.Value.ToString();
                        }
                        else if (propertyName == "allowed_enclosure_types")
                        {
                            // For example, "12" gives 12u, while "-1" throws OverflowException and
                            // "" throws FormatException.
                            data.allowed_enclosure_types = uint.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "allowed_guild_enclosure_types")
                        {
                            data.allowed_guild_enclosure_types = uint.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "required_space")
                        {
                            data.required_space = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "max_roommates")
                        {
                            data.max_roommates = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_prob")
                        {
                            data.breeding_prob = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_duration")
                        {
                            data.breeding_duration = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_price")
                        {
                            data.breeding_price = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_fodder_premium")
                        {
                            data.breeding_fodder_premium = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "popularity")
                        {
                            data.popularity = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "favored_by")
                        {
                            data.favored_by = reader.Value.ToString();
                        }
                        else if (propertyName == "parent_id")
                        {
                            data.parent_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "grow_to_id")
                        {
                            data.grow_to_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "grow_stage")
                        {
                            data.grow_stage = reader.Value.ToString();
                        }
                        else if (propertyName == "grow_up_time")
                        {
                            data.grow_up_time = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "allowed_enclosure_building_types")
                        {
                            data.allowed_enclosure_building_types = uint.Parse(reader.Value.ToString());
                        }
                    }
                    else if (reader.TokenType == JsonToken.Integer)
                    {
                        // Integer tokens hold a boxed 64-bit number. Going through ToString and
                        // int.Parse throws OverflowException above int.MaxValue, e.g. for
                        // 3000000000.
                        if (propertyName == "id")
                        {
                            data.id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "card_id")
                        {
                            data.card_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "animal_id")
                        {
                            data.animal_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "need_food")
                        {
                            // A whole number for a need value is parsed through its text, e.g. 3
                            // becomes "3" and then 3f.
                            data.need_food = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "need_fun")
                        {
                            data.need_fun = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "need_care")
                        {
                            data.need_care = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "need_xp")
                        {
                            data.need_xp = float.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture);
                        }
                        else if (propertyName == "allowed_enclosure_types")
                        {
                            // uint.Parse accepts values up to 4294967295 here, so numbers above
                            // int.MaxValue that the int fields reject still load into the type
                            // values.
                            data.allowed_enclosure_types = uint.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "allowed_guild_enclosure_types")
                        {
                            data.allowed_guild_enclosure_types = uint.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "required_space")
                        {
                            data.required_space = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "max_roommates")
                        {
                            data.max_roommates = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_prob")
                        {
                            data.breeding_prob = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_duration")
                        {
                            data.breeding_duration = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_price")
                        {
                            data.breeding_price = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "breeding_fodder_premium")
                        {
                            data.breeding_fodder_premium = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "popularity")
                        {
                            data.popularity = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "parent_id")
                        {
                            // A numeric parent_id or grow_to_id always becomes a non-null value;
                            // for example, 0 is stored as 0, not null.
                            data.parent_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "grow_to_id")
                        {
                            data.grow_to_id = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "grow_up_time")
                        {
                            data.grow_up_time = int.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "allowed_enclosure_building_types")
                        {
                            data.allowed_enclosure_building_types = uint.Parse(reader.Value.ToString());
                        }
                    }
                    else if (reader.TokenType == JsonToken.Float)
                    {
                        // Float tokens are accepted only for the four need values; a fractional id
                        // or count is dropped and that field keeps its previous value.
                        if (propertyName == "need_food")
                        {
                            data.need_food = float.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "need_fun")
                        {
                            data.need_fun = float.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "need_care")
                        {
                            data.need_care = float.Parse(reader.Value.ToString());
                        }
                        else if (propertyName == "need_xp")
                        {
                            data.need_xp = float.Parse(reader.Value.ToString());
                        }
                    }
                }

                // The first EndObject ends the read, which closes this template's object while its
                // values are flat; the reader stays on that token for the caller.
                if (reader.TokenType == JsonToken.EndObject)
                {
                    break;
                }
            }

            return data;
        }

    }
}

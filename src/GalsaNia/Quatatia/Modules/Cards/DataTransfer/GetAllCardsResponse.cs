/*
 * Holds the cards returned by getAllCards, read by a custom JSON reader that walks the tokens. The
 * first array met becomes the card list, and each object inside it starts a new card. Known
 * property names fill typed fields, unknown ones go to CardInfoToken, and every scalar is also
 * copied into rawData. Reading stops at the first end of object after the array closes.
 */
namespace GalsaNia.Quatatia.Modules.Cards.DataTransfer
{   
    using GalsaNia.Quatatia.Helper;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    [System.Serializable]
    [JsonConverter(typeof(GetAllCardsResponseConverter))]
    public class GetAllCardsResponse
    {   
        public GetAllCardsResponse()
        {
        }

        public List<VOCard> Cards { get; set; }
    }

    public class GetAllCardsResponseConverter : JsonCreationConverter<GetAllCardsResponse>
    {
        public GetAllCardsResponseConverter()
        {

        }

        /// <summary>
        /// ReadJson below builds its own response and does not call Create.
        /// </summary>
        protected override GetAllCardsResponse Create(System.Type objectType, Newtonsoft.Json.Linq.JObject jObject)
        {
            return new GetAllCardsResponse();
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Cards stays null if no array appears in the input.
            GetAllCardsResponse r = new GetAllCardsResponse();
            // Placeholder target for scalars read before the array; only cards begun by an object
            // inside the array are added.
            VOCard card = new VOCard();
            // Holds only the last property name, not a full path, so a nested property with a
            // known name sets the card's field.
            string memPath = string.Empty;
            // The reader expects flat card objects: any object inside the array starts a new card,
            // and any array starts a fresh list.
            bool cardArray = false;
            bool finished = false;
            while (reader.Read())
            {
                if (reader.Value != null)
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        memPath = reader.Value.ToString();
                    }

                    // Only strings, integers and booleans are read; null tokens have no Value and
                    // floats are skipped.
                    if (reader.TokenType == JsonToken.String || reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Boolean)
                    {
                        // Copied before the typed mapping, so rawData keeps the raw value of every
                        // field read here, known or not.
                        card.rawData[memPath] = new Newtonsoft.Json.Linq.JValue(reader.Value);
                        // "parts" is checked outside the chain below, so it also reaches the final
                        // else and lands in CardInfoToken.
                        if (memPath == "parts")
                        {
                            card.parts = int.Parse(reader.Value.ToString());
                        }
                        
                        if(memPath == "id")
                        {
                            // int.Parse runs on the value's string form; a non-numeric value
                            // throws FormatException out of ReadJson.
                            card.Id = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "name")
                        {
                            card.name = reader.Value.ToString();
                        }
                        else if (memPath == "type")
                        {
                            card.type = CardUtils.ConvertToCardType(reader.Value.ToString());
                        }
                        else if (memPath == "placement_xp")
                        {
                            card.placement_xp = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "exclude_terrain_type")
                        {
                            card.exclude_terrain_type = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "category")
                        {
                            card.category = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "rarity")
                        {
                            // An empty rarity string yields Common.
                            card.rarity = reader.Value.ToString() != string.Empty ? CardUtils.ConvertToRarity(reader.Value.ToString()) : CardRarity.Common;
                        }
                        else if (memPath == "stack_size")
                        {
                            card.stack_size = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "unique")
                        {
                            // Json.NET prints a boolean true as "True" and the integer 1 as "1",
                            // so both give true; anything else, including the string "true", gives
                            // false.
                            card.unique = reader.Value.ToString() == "1" || reader.Value.ToString() == "True" ? true : false;
                        }
                        else if (memPath == "in_shop")
                        {
                            card.in_shop = reader.Value.ToString() == "1" || reader.Value.ToString() == "True" ? true : false;
                        }
                        else if (memPath == "in_trade")
                        {
                            card.in_trade = reader.Value.ToString() == "1" || reader.Value.ToString() == "True" ? true : false;
                        }
                        else if (memPath == "in_giftshop")
                        {
                            card.in_giftshop = reader.Value.ToString() == "1" || reader.Value.ToString() == "True" ? true : false;
                        }
                        else if (memPath == "dimension")
                        {
                            card.Dimension = reader.Value.ToString();
                        }
                        else if (memPath == "free_space")
                        {
                            card.FreeSpace = reader.Value.ToString();
                        }
                        else if (memPath == "price_id")
                        {
                            card.price_id = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "currency")
                        {
                            card.Currency = GalsaNia.Core.Util.EnumConverter<GalsaNia.Quatatia.Payment.Currency>.Convert(reader.Value.ToString(), true);
                        }
                        else if (memPath == "price")
                        {
                            card.price = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "level")
                        {
                            card.level = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "normalized")
                        {
                            card.normalized = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "count")
                        {
                            card.count = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "last_action")
                        {
                            card.last_action = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "xp_count")
                        {
                            card.xp_count = int.Parse(reader.Value.ToString());
                        }
                        else
                        {
                            // Names this chain does not list, such as redeem_card_id, end up here.
                            card.CardInfoToken[memPath] = new Newtonsoft.Json.Linq.JValue(reader.Value);
                        }

                    }
                } else {

                    // Each start of an array replaces the list with a new empty one.
                    if (reader.TokenType == JsonToken.StartArray)
                    {
                        r.Cards = new List<VOCard>();
                        cardArray = true;
                    }

                    // The array's end marks the list complete, so the next end of object stops the
                    // loop.
                    if (reader.TokenType == JsonToken.EndArray)
                    {
                        cardArray = false;
                        finished = true;
                    }

                    // Each card starts with a fresh rawData, and built cleared.
                    if (reader.TokenType == JsonToken.StartObject && cardArray)
                    {
                        card = new VOCard();
                        card.rawData = new Newtonsoft.Json.Linq.JObject();
                        card.built = null;
                    }

                    // The card is appended at its closing brace, after all its fields are set.
                    if (reader.TokenType == JsonToken.EndObject && cardArray)
                    {
                        r.Cards.Add(card);
                    }

                    // Stops on the closing brace of the enclosing response, which leaves the
                    // reader at the end of the value it was asked to read.
                    if (reader.TokenType == JsonToken.EndObject && finished)
                    {
                        break;
                    }
                }
            }
            return r;
        }
    }
}

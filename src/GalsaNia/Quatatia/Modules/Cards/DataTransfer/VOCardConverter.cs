/*
 * Reads one card from JSON token by token, filling the typed fields of a new card and copying
 * every scalar into rawData. How a value is read depends on its token type. Strings are parsed for
 * every known field, integers for the numeric and flag fields, and booleans for the four flags.
 * Names not recognised as strings or integers go to CardInfoToken. parts and redeem_card_id are
 * handled outside these chains. Reading ends at the first end of object.
 */
namespace GalsaNia.Quatatia.Modules.Cards.DataTransfer
{
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.ValueObjects;
    using GalsaNia.Quatatia.Payment;
    using GalsaNia.Quatatia.Modules.Cards;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using GalsaNia.Core.Util;

    public class VOCardConverter : JsonCreationConverter<VOCard>
    {
        public VOCardConverter()
		{
				
		}

		/// <summary>
		/// ReadJson builds its own card and does not call Create.
		/// </summary>
		protected override VOCard Create(System.Type objectType, JObject jObject)
		{
			return new VOCard();
		}
	
		/// <summary>
		/// Each Read advances one token from the card's opening brace, and the first closing brace
		/// returned ends the card.
		/// </summary>
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
            VOCard card = new VOCard();
            card.rawData = new JObject();
            // Last property name seen, used as the key for the value tokens that follow it.
            string memPath = string.Empty;
            while (reader.Read())
			{
				// Property names and scalars carry a Value; braces, brackets and null literals do
				// not.
				if(reader.Value != null)
				{
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        memPath = reader.Value.ToString();
                    }

                    // Also runs for the property name token, writing rawData[name] = name for a
                    // moment until the value token that follows overwrites it.
                    card.rawData[memPath] = new JValue(reader.Value);                

                    // Property name tokens are not String tokens, so only values reach the mapping
                    // below.
                    if (reader.TokenType == JsonToken.String)
                    {
                        if(memPath == "id")
                        {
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
                            // In string form only "1" counts as true, whereas GetAllCardsResponse
                            // also accepts "True".
                            card.unique = reader.Value.ToString() == "1" ? true : false;
                        }
                        else if (memPath == "in_shop")
                        {
                            card.in_shop = reader.Value.ToString() == "1" ? true : false;
                        }
                        else if (memPath == "in_trade")
                        {
                            card.in_trade = reader.Value.ToString() == "1" ? true : false;
                        }
                        else if (memPath == "in_giftshop")
                        {
                            card.in_giftshop = reader.Value.ToString() == "1" ? true : false;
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
                            // Unlisted names with string values, including "parts" and
                            // "redeem_card_id", are stored here as well.
                            card.CardInfoToken[memPath] = new JValue(reader.Value);
                        }
                    }
                    else if (reader.TokenType == JsonToken.Integer)
                    {
                        // Integer values for name, type, rarity, dimension, free_space and
                        // currency fall to the else below and go to CardInfoToken.
                        if (memPath == "id")
                        {
                            card.Id = int.Parse(reader.Value.ToString());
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
                        else if (memPath == "stack_size")
                        {
                            card.stack_size = int.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "price_id")
                        {
                            card.price_id = int.Parse(reader.Value.ToString());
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
                        else if (memPath == "unique")
                        {
                            // 1 gives true; any other integer gives false.
                            card.unique = int.Parse(reader.Value.ToString()) == 1 ? true : false;
                        }
                        else if (memPath == "in_shop")
                        {
                            card.in_shop = int.Parse(reader.Value.ToString()) == 1 ? true : false;
                        }
                        else if (memPath == "in_trade")
                        {
                            card.in_trade = int.Parse(reader.Value.ToString()) == 1 ? true : false;
                        }
                        else if (memPath == "in_giftshop")
                        {
                            card.in_giftshop = int.Parse(reader.Value.ToString()) == 1 ? true : false;
                        }
                        else
                        {
                            card.CardInfoToken[memPath] = new JValue(reader.Value);
                        }
                    }
                    else if (reader.TokenType == JsonToken.Boolean)
                    {
                        if (memPath == "unique")
                        {
                            // Boolean values under other names are kept only in rawData, not in
                            // CardInfoToken.
                            card.unique = bool.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "in_shop")
                        {
                            card.in_shop = bool.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "in_trade")
                        {
                            card.in_trade = bool.Parse(reader.Value.ToString());
                        }
                        else if (memPath == "in_giftshop")
                        {
                            card.in_giftshop = bool.Parse(reader.Value.ToString());
                        }
                    }

                    // Checked for every token with a Value: the name token sets parts to null,
                    // then an integer or string value sets the number, so a float or boolean value
                    // leaves it null.
                    if(memPath == "parts")
                    {
                        if(reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.String)
                        {
                            card.parts = int.Parse(reader.Value.ToString());
                        }
                        else
                        {
                            card.parts = null;
                        }
                    }

                    // Same two-step rule as parts; GetSprite swaps a part card for the card with
                    // this id.
                    if(memPath == "redeem_card_id")
                    {
                        if (reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.String)
                        {
                            card.redeemCardId = int.Parse(reader.Value.ToString());
                        }
                        else
                        {
                            card.redeemCardId = null;
                        }
                    }

				}
                else
                {
                    // No nesting depth is tracked, so a nested object's closing brace would end
                    // the card early; cards are expected to be flat.
                    if (reader.TokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                }
            }
            return card;
        }
    }
}

/*
 * Price record that also carries a buy option id; FromToken reads it from a JSON token.
 */
using System;
using GalsaNia.Core.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment
{
    public class VOBuyOption : VOPrice
    {
        public int buy_option_id;

        public VOBuyOption()
        {
        }

        public VOBuyOption(int id, int price, Currency currency, int minLevel, int normalized, string identifier) : base(id, price, currency, minLevel, normalized, identifier)
        {
        }

        public static VOBuyOption FromToken(JToken token)
        {
            VOBuyOption price = new VOBuyOption();

            // Unlike VOPrice.FromToken, this reads each key without checking that it is present,
            // and it also reads identifier and buy_option_id.
            price.Id            = token.Value<int>("price_id");
            price.Price         = token.Value<int>("price");
            price.MinLevel      = token.Value<int>("min_level");
            price.Currency      = EnumConverter<Currency>.Convert(token.Value<string>("currency"), true);
            price.buy_option_id = token.Value<int>("buy_option_id");
            // SellPrice is not read from the token and stays 0.
            price.Identifier = token.Value<string>("identifier");

            return price;
        }
    }
}

/*
 * Mutable IPrice value object, built from the constructor, from JSON properties or from a JToken.
 * FromToken copies only the keys that are present, so missing values keep their defaults. Clone
 * copies all six fields into a new instance, while SetPrice changes this instance in place.
 */
using Newtonsoft.Json;
using GalsaNia.Core.Util;
using Newtonsoft.Json.Linq;
using Logger = GalsaNia.Core.Utils.Logger;
using LogLevel = GalsaNia.Core.Utils.LogLevel;

namespace GalsaNia.Quatatia.Payment
{
    public class VOPrice : IPrice
    {
        public VOPrice()
        {
        }

        public VOPrice(int id, int price, Currency currency, int minLevel, int normalized = 0, string identifier = "")
        {
            Id        = id;
            Price     = price;
            Currency  = currency;
            MinLevel  = minLevel;
            SellPrice = normalized;
            Identifier = identifier;
        }

        public int Id { get; set; }

        public int Price { get; set; }

        /// <summary>
        /// Maps the JSON key "normalized" onto SellPrice; the constructor fills it from its
        /// normalized parameter.
        /// </summary>
        [JsonProperty("normalized")]
        public int SellPrice { get; set; }

        [JsonProperty("min_level")]
        public int MinLevel { get; set; }

        public Currency Currency { get; set; }

        public string Identifier // the human readable product ID, in our case the same as the store internal ID
        { get; set; }

        /// <summary>
        /// Write-only alias: assigning price_id sets Id.
        /// </summary>
        public int price_id
        {
            set { Id = value; }
        }

        public static VOPrice FromToken(JToken token)
        {
            VOPrice result = new VOPrice();

            // Normalized and identifier are not read here, so SellPrice stays 0 and Identifier
            // stays null.
            if (token["price_id"] != null) result.Id        = token["price_id"].Value<int>();
            if (token["price"] != null) result.Price        = token["price"].Value<int>();
            if (token["min_level"] != null) result.MinLevel = token["min_level"].Value<int>();
            if (token["currency"] != null) result.Currency  = EnumConverter<Currency>.Convert(token["currency"].Value<string>(), true);

            return result;

        }

        public IPrice Clone()
        {
            return new VOPrice(Id, Price, Currency, MinLevel, SellPrice, Identifier);
        }

        /// <summary>
        /// Changes and returns this same instance; call Clone first to keep the original price.
        /// </summary>
        public IPrice SetPrice(int price)
        {
            Price = price;
            return this;
        }

        public bool IsIdProvided
        {
            // An id of 0 or below counts as not provided.
            get { return Id > 0; }
        }

        public string GetCurrencyLocaKey()
        {
            return "currency_" + Currency.ToString().ToLower();
        }
    }
}

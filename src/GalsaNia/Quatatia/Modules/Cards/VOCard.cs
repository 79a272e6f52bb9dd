/*
 * Holds one card definition together with the player's ownership data, and moves it between JSON,
 * binary serialization and copies of other cards. FromJToken builds a card from a JSON object,
 * while the SerializationInfo constructor and GetObjectData round-trip the same fields by name.
 * FullyUpdate, Update and UpdateUserHasCardInfos merge fresh data into an existing instance.
 * Price, Description and Translation are built on first read and cached, so later changes to their
 * source fields do not reach them. Changing Count through its property publishes a
 * UserCardChangedMessage, and equality and hashing use only Id.
 */
using System;
using Ionic.Zlib;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Cards.Messages;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.CardParts;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalsaNia.Quatatia.Modules.Cards.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Cards
{
    [JsonObject]
    [JsonConverter(typeof(VOCardConverter))]
    [Serializable]
    public class VOCard : ISerializable, ICard, ITradable
    {
        /// <summary>
        /// Extra card data kept as JSON. Binary serialization carries it as text through infoToken.
        /// </summary>
        public JObject CardInfoToken;

        /// <summary>
        /// Typed extra infos, such as part or breeding info, which GetCardInfo finds by type.
        /// </summary>
        private List<ICardInfo> _cardInfos = new List<ICardInfo>();

        /// <summary>
        /// Empty Constructor for serializing use
        /// </summary>
        public VOCard()
        {
            CardInfoToken = new JObject();
        }

        /// <summary>
        /// Copies identity, listing flags, parts data and the manual unlock from another card. It
        /// gives the copy its own SimplePrice built from the source's price and currency, so
        /// copyCard.Price must not be null. Card infos, counts, FreeSpace and CardInfoToken are not
        /// carried over, and the token starts empty.
        /// </summary>
        public VOCard(ICard copyCard)
        {
            Id = copyCard.Id;
            name = copyCard.name;
            type = copyCard.type;
            category = copyCard.category;
            rarity = copyCard.rarity;
            stack_size = copyCard.stack_size;
            unique = copyCard.unique;
            in_shop = copyCard.in_shop;
            in_trade = copyCard.in_trade;
            in_giftshop = copyCard.in_giftshop;
            Dimension = copyCard.Dimension;
            ManuallyUnlocked = copyCard.ManuallyUnlocked;
            parts = copyCard.parts;
            redeemCardId = copyCard.redeemCardId;
            CardInfoToken = new JObject();

            _price = new SimplePrice(copyCard.Price.Price, copyCard.Price.Currency);
        }


        /// <summary>
        /// Reads back each value GetObjectData writes, under the same names. Enum values are cast
        /// through int to their type, and infoToken is parsed into CardInfoToken.
        /// </summary>
        public VOCard(SerializationInfo info, StreamingContext ctxt)
        {
            Id = (int) info.GetValue("Id", typeof (int));
            name = (string) info.GetValue("name", typeof (string));
            type = (CardType) ((int) info.GetValue("type", typeof (CardType)));
            placement_xp = (int) info.GetValue("placement_xp", typeof (int));
            exclude_terrain_type = (int) info.GetValue("exclude_terrain_type", typeof (int));
            category = (int) info.GetValue("category", typeof (int));
            rarity = (CardRarity?) info.GetValue("rarity", typeof (CardRarity?));
            stack_size = (int) info.GetValue("stack_size", typeof (int));
            unique = (bool) info.GetValue("unique", typeof (bool));
            in_shop = (bool) info.GetValue("in_shop", typeof (bool));
            in_trade = (bool) info.GetValue("in_trade", typeof (bool));
            in_giftshop = (bool) info.GetValue("in_giftshop", typeof (bool));
            Dimension = (string) info.GetValue("Dimension", typeof (string));
            FreeSpace = (string) info.GetValue("FreeSpace", typeof (string));
            price_id = (int) info.GetValue("price_id", typeof (int));
            Currency = (Currency) ((int) info.GetValue("Currency", typeof (Currency)));
            price = (int) info.GetValue("price", typeof (int));
            level = (int) info.GetValue("level", typeof (int));
            normalized = (int) info.GetValue("normalized", typeof (int));
            count = (int?) info.GetValue("count", typeof (int?));
            last_action = (int?) info.GetValue("last_action", typeof (int?));
            xp_count = (int?) info.GetValue("xp_count", typeof (int?));
            built = (bool?) info.GetValue("built", typeof (bool?));
            ManuallyUnlocked = (bool) info.GetValue("manually_unlocked", typeof (bool));
            _cardInfos = (List<ICardInfo>) info.GetValue("cardInfos", typeof (List<ICardInfo>));
            parts = (int?)info.GetValue("parts", typeof(int?));
            redeemCardId = (int?)info.GetValue("redeemCardId", typeof(int?));
            infoToken = (string) info.GetValue("infoToken", typeof (string));
        }


        
        [JsonProperty("parts")]
        public int? parts { get; set; }

        [JsonProperty("redeem_card_id")]
        public int? redeemCardId { get; set; }


        #region Fields

        /// <summary>
        /// Cannot be read from outside. FromJToken and UpdateUserHasCardInfos set it, and
        /// serialization keeps it.
        /// </summary>
        public bool? built { private get; set; }
        public int category { get; set; }

        /// <summary>
        /// Raw nullable count, which Count reads as 0 when null. Writing here directly, as
        /// UpdateUserHasCardInfos does, publishes no message.
        /// </summary>
        public int? count { private get; set; }
        public JObject rawData { get; set; }

        public int Count
        {
            get { return count ?? 0; }
            // A message goes out only when the value changes. Because null counts as 0, setting 0
            // on a null count stores 0 but stays silent. Example: going from 2 to 5 publishes old
            // 2, new 5.
            set
            {
                var oldCount = count != null ? count.Value : 0;

                count = value;

                if (value != oldCount)
                {
                    ServiceLocator.Instance.GetService<IMessageBus>().Publish(
                        new UserCardChangedMessage(this, this, oldCount, value));
                }
            }
        }

        public Currency Currency { get; set; }

        private string description;

        public string Description
        {
            // Looked up on first read and cached. An unnamed card caches an empty string, and a
            // later rename keeps the old text until Description is set again.
            get
            {
                if (description == null)
                {
                    if (!string.IsNullOrEmpty(name))
                        description = Loca.Get(name + "_description");
                    else
                        description = string.Empty;
                }
                return description;
            }
            set { description = value; }
        }

        public string Dimension { get; set; }

        public int exclude_terrain_type { get; set; }


        [JsonProperty("free_space")]
        public string FreeSpace { get; set; }

        public int Id { get; set; }

        public bool in_shop { get; set; }

        public bool in_trade { get; set; }

        public bool in_giftshop { get; set; }

        public int? last_action { private get; set; }

        /// <summary>
        /// A null last_action reads as 0.
        /// </summary>
        public int LastAction
        {
            get { return last_action ?? 0; }
            set { last_action = value; }
        }

        public int level { get; set; }

        private bool manually_unlocked;

        public bool ManuallyUnlocked
        {
            get { return manually_unlocked; }
            set { manually_unlocked = value; }
        }

        public bool IsEmpty { get; set; }

        public string name { get; set; }

        public int normalized { get; set; }

        public int placement_xp { get; set; }

        public int price { get; set; }

        private IPrice _price;

        /// <summary>
        /// Built once from the flat price fields on first read. Changing price_id, price, Currency,
        /// level or normalized afterwards does not change it; SetPrice updates both sides together.
        /// </summary>
        public IPrice Price
        {
            get
            {
                if (_price == null)
                    _price = new VOPrice(price_id, price, Currency, level, normalized, string.Empty);
                return _price;
            }
            set { _price = value; }
        }


        public int price_id { get; set; }

        public CardRarity? rarity { get; set; }

        public int ReleaseXp
        {
            // Two percent of the sell price, rounded down: a sell price of 250 gives 5, and 49
            // gives 0.
            get { return (int) Math.Floor(Price.SellPrice * 0.02); }
        }
        
        
        public int stack_size { get; set; }


        private string translation;

        /// <summary>
        /// Cached like Description, and which case applies is fixed at the first read. Part cards
        /// put the localised &lt;name&gt;_name into the part_name template through its name
        /// parameter. Other named cards use &lt;name&gt;_name directly.
        /// </summary>
        public string Translation
        {
            get
            {
                if (translation == null)
                {
                    if (String.IsNullOrEmpty(name))
                    {
                        translation = string.Empty;
                    }
                    else if (this.HasCardInfo<CardPartInfo>())
                    {
                        translation =  ServiceLocator.Instance.GetService<ILocalization>().GetString("part_name", new []{"name", ServiceLocator.Instance.GetService<ILocalization>().GetString(name + "_name")});
                    }    
                    else
                    {

                        translation = ServiceLocator.Instance.GetService<ILocalization>().GetString(name + "_name");
                    }
                    
                }
                return translation;
            }
            set { translation = value; }
        }


        public CardType type { get; set; }


        public bool unique { get; set; }

        public int? xp_count { private get; set; }

        /// <summary>
        /// Serialization-only view of CardInfoToken as JSON text. Setting it replaces the token
        /// with the parsed object.
        /// </summary>
        private string infoToken
        {
            get { return CardInfoToken.ToString(); }
            set { CardInfoToken = JObject.Parse(value); }
        }



        #endregion



        /// <summary>
        /// Flags arrive as strings and are true only for exactly "1". A missing or empty rarity
        /// becomes Common. count, last_action and xp_count stay null when absent, and built starts
        /// null. Card infos and IsEmpty keep their defaults.
        /// </summary>
        public static VOCard FromJToken(JToken cardData)
        {
            return new VOCard
            {
                Id = cardData.Value<int>("id"),
                name = cardData.Value<string>("name"),
                type = CardUtils.ConvertToCardType(cardData.Value<string>("type")),
                placement_xp = cardData.Value<int>("placement_xp"),
                exclude_terrain_type = cardData.Value<int>("exclude_terrain_type"),
                category = cardData.Value<int>("category"),
                rarity = string.IsNullOrEmpty(cardData.Value<string>("rarity"))
                    ? CardRarity.Common
                    : CardUtils.ConvertToRarity(cardData.Value<string>("rarity")),
                stack_size = cardData.Value<int>("stack_size"),
                unique = cardData.Value<string>("unique") == "1",
                in_shop = cardData.Value<string>("in_shop") == "1",
                in_trade = cardData.Value<string>("in_trade") == "1",
                in_giftshop = cardData.Value<string>("in_giftshop") == "1",
                Dimension = cardData.Value<string>("dimension"),
                FreeSpace = cardData.Value<string>("free_space"),
                price_id = cardData.Value<int>("price_id"),
                Currency = EnumConverter<Currency>.Convert(cardData.Value<string>("currency"), true),
                price = cardData.Value<int>("price"),
                level = cardData.Value<int>("level"),
                normalized = cardData.Value<int>("normalized"),
                count = cardData.Value<int?>("count"),
                last_action = cardData.Value<int?>("last_action"),
                xp_count = cardData.Value<int?>("xp_count"),
                built = null
            };
        }

        /// <summary>
        /// Duplicates are allowed; GetCardInfo then returns the first one added of the requested
        /// type.
        /// </summary>
        public void AddCardInfo(ICardInfo cardInfo)
        {
            _cardInfos.Add(cardInfo);
        }

        /// <summary>
        /// Two VOCards are equal when their Ids match, whatever their other fields. Objects that
        /// are not VOCards are never equal to one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj == null) return false;
            if (obj is VOCard)
            {
                var card = (VOCard) obj;
                if (card.Id == Id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the parameters of the passed card and updates the params in this one
        /// </summary>
        /// <param name="card"></param>
        public void FullyUpdate(ICard card)
        {
            // Id, category, Dimension and card infos stay unchanged. SetPrice replaces the cached
            // Price with the given one. Count is set last, through its property, so any message
            // goes out after the other fields are already in place.
            LastAction = card.LastAction;
            in_shop = card.in_shop;
            in_trade = card.in_trade;
            in_giftshop = card.in_giftshop;
            manually_unlocked = card.ManuallyUnlocked;
            name = card.name;
            SetPrice(card.Price);
            rarity = card.rarity;
            stack_size = card.stack_size;
            Translation = card.Translation;
            type = card.type;
            unique = card.unique;
            Count = card.Count;
        }

        public T GetCardInfo<T>() where T : ICardInfo
        {
            // Returns the first info of type T, or default(T) when there is none.
            return GetCardInfos<T>().FirstOrDefault();
        }

        public IEnumerable<T> GetCardInfos<T>() where T : ICardInfo
        {
            return _cardInfos.OfType<T>();
        }

        public IEnumerable<ICardInfo> GetCardInfos()
        {
            return this._cardInfos;
        }

        public override int GetHashCode()
        {
            // Built from Id alone, which matches Equals.
            return Id.GetHashCode() * 17;
        }


        /// <summary>
        /// Nullable fields are written as they are, so nulls survive the round trip. The names used
        /// here must match those read by the serialization constructor.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Id", Id);
            info.AddValue("name", name);
            info.AddValue("type", type);
            info.AddValue("placement_xp", placement_xp);
            info.AddValue("exclude_terrain_type", exclude_terrain_type);
            info.AddValue("category", category);
            info.AddValue("rarity", rarity);
            info.AddValue("stack_size", stack_size);
            info.AddValue("unique", unique);
            info.AddValue("in_shop", in_shop);
            info.AddValue("in_trade", in_trade);
            info.AddValue("in_giftshop", in_giftshop);
            info.AddValue("Dimension", Dimension);
            info.AddValue("FreeSpace", FreeSpace);
            info.AddValue("price_id", price_id);
            info.AddValue("Currency", Currency);
            info.AddValue("price", price);
            info.AddValue("level", level);
            info.AddValue("normalized", normalized);
            info.AddValue("count", count);
            info.AddValue("last_action", last_action);
            info.AddValue("xp_count", xp_count);
            info.AddValue("built", built);
            info.AddValue("manually_unlocked", ManuallyUnlocked);
            info.AddValue("cardInfos", _cardInfos);
            info.AddValue("parts", parts);
            info.AddValue("redeemCardId",redeemCardId);
            info.AddValue("infoToken", infoToken);
        }

        public bool IsGiftCard { get; set; }
        

        public void Update(ICard card)
        {
            // LastAction is taken from the incoming card only when this card has a count of 0 or
            // the incoming count is larger. Example: 2 owned and 3 incoming copies LastAction; 3
            // owned and 2 incoming keeps it. Count is set either way and publishes if it changed.
            if (Count == 0 || Count < card.Count)
            {
                LastAction = card.LastAction;
            }
            Count = card.Count;
        }

        public void UpdateUserHasCardInfos(UserHasCardData data)
        {
            // Writes the backing fields directly, so no UserCardChangedMessage is published even
            // when the count changes.
            count = data.count;
            last_action = data.last_action;
            xp_count = data.xp_count;
            built = data.built;
            ManuallyUnlocked = data.man_unlocked;
        }



        private void SetPrice(IPrice price)
        {
            // Updates the flat fields and the cached Price together, so serialization and Price
            // agree.
            price_id = price.Id;
            this.price = price.Price;
            Currency = price.Currency;
            level = price.MinLevel;
            normalized = price.SellPrice;
            _price = price;
        }
    }
}

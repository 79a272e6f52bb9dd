/*
 * Holds a card's part count, minimum parts, redeem card id and completable flag, built from server
 * JSON by FromJToken and saved or restored by BinaryFormatter through ISerializable. GetObjectData
 * writes only those four values and the serialization constructor reads only them back, so Card
 * and RedeemCard stay null after a cache load. The keys in both methods must stay identical.
 */
using System;
using System.Runtime.Serialization;
using GalsaNia.Quatatia.CardParts;
using GalsaNia.Quatatia.Modules.Cards;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.CardParts
{
    [Serializable]
    [JsonObject]
    public class CardPartInfo : ISerializable, ICardInfo
    {
        public CardPartInfo()
        {
        }

        /// <summary>
        /// Called by BinaryFormatter; each cast expects the exact type GetObjectData stored under
        /// that key.
        /// </summary>
        public CardPartInfo(SerializationInfo info, StreamingContext ctxt)
        {
            this.parts           = (int)info.GetValue("parts", typeof(int));
            this.min_parts       = (int?)info.GetValue("min_parts", typeof(int?));
            this.redeem_card_id  = (int)info.GetValue("redeem_card_id", typeof(int));
            this.completable     = (bool)info.GetValue("completable", typeof(bool));
        }

        public ICard Card       { get; set; }
        public ICard RedeemCard { get; set; }

        public int parts { get; set; }

        public int? min_parts { get; set; }

        public int redeem_card_id { get; set; }
        public bool completable { get; set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("parts",          this.parts);
            info.AddValue("min_parts",      this.min_parts);
            info.AddValue("redeem_card_id", this.redeem_card_id);
            info.AddValue("completable",    this.completable);
        }

        /// <summary>
        /// completable is true only when the JSON value is exactly 1, so both 0 and 2 give false.
        /// </summary>
        public static CardPartInfo FromJToken(JToken token)
        {
            return new CardPartInfo()
                   {
                       parts = token.Value<int>("parts"),
                       min_parts = token.Value<int?>("min_parts"),
                       redeem_card_id = token.Value<int>("redeem_card_id"),
                       completable = token.Value<int>("completable") == 1
                   };
        }
    }
}

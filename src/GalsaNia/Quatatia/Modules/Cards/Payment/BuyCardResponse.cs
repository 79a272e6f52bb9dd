/*
 * Purchase response whose Data setter turns a returned card object into a VOCard held in NewCard.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Payment
{
    using static GalsaNia.Core.WebServices.RemoteServices;
    using GalsaNia.Quatatia.Payment;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class BuyCardResponse : PaymentResponse
    {
        private object _data;

        public BuyCardResponse()
        {
        }

        public object Data
        {
            get
            {
                return this._data;
            }

            set
            {
                this._data = value;
                // Only a JToken with an "id" entry produces NewCard, by populating a fresh VOCard
                // from its JSON text; other values leave NewCard unchanged.
                if (value is JToken)
                {
                    JToken t = value as JToken;
                    if (t["id"] != null)
                    {
                        VOCard vo = new VOCard();
                        Converter.PopulateObject(vo, t.ToString(Formatting.None), true);
                        this.NewCard = vo;
                    }
                }
            }
        }

        public VOCard NewCard { get; set; }
    }
}

using GalsaNia.Quatatia.Park;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trade
{
	/// <summary>
	/// An open trade offer: its owner gives Offer and asks for Request. In a grouped list one entry
	/// stands for Amount equal offers and has no id (0); a slot's offer carries the slot's fields.
	/// </summary>
	public class VOTradeOffer<T> where T : ITradable
	{
		[JsonProperty("trade_id")]
		public int Id { get; set; }

		[JsonIgnore]
		public T Offer { get; set; }

		[JsonIgnore]
		public T Request { get; set; }

		public int Amount { get; set; }

		public string Username { get; set; }

		public bool IsPersonalOffer { get; set; }

		/// <summary>
		/// "new" while the offer waits for a partner.
		/// </summary>
		public string State { get; set; }

		public DeltaTime ExpirationDeltaTime { get; set; }
	}
}

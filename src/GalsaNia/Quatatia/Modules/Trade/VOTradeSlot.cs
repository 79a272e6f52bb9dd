using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Trade
{
	/// <summary>
	/// One of the player's trade slots: the price of placing an offer in it, the cooldown left
	/// after a trade, and the offer it holds (null when empty).
	/// </summary>
	public class VOTradeSlot<T> where T : ITradable
	{
		public int Id { get; set; }

		public string Identifier { get; set; }

		public VOPrice Price { get; set; }

		public DeltaTime OccupiedDeltaTime { get; set; }

		[JsonIgnore]
		public VOTradeOffer<T> Offer { get; set; }
	}
}

using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trade
{
	/// <summary>
	/// The player's trade slots and the offers found by the last search; changes are announced by
	/// TradeSlotsChangedMessage and TradeOffersChangedMessage.
	/// </summary>
	public interface ITradeManager<T> where T : ITradable
	{
		List<VOTradeSlot<T>> TradeSlots { get; }

		List<VOTradeOffer<T>> Offers { get; }

		void RefreshTradeSlots();

		void CancelOffer(int offerId);

		/// <summary>
		/// Pays for and accepts another player's offer, using the slot of the given type.
		/// </summary>
		void AcceptOffer(VOTradeOffer<T> offer, IPrice price, string slotType);
	}
}

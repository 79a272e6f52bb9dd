using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.CardParts
{
	/// <summary>
	/// The player's card parts (cards of type Part): listing, completing a set and redeeming it.
	/// </summary>
	public interface ICardPartManager
	{
		/// <summary>
		/// Requests the part counts again.
		/// </summary>
		void RetrieveCardParts();

		ICard GetCard(int cardId);

		/// <summary>
		/// Part cards the player holds at least one of.
		/// </summary>
		IEnumerable<ICard> GetUserCardParts();

		/// <summary>
		/// Part cards of the rarity (All: any) and types (null: any) whose name contains the text;
		/// onlyOwned keeps the held ones, onlyTradable the ones that can be traded.
		/// </summary>
		IEnumerable<ICard> FilterCards(CardRarity rarity, List<CardType> types, bool onlyOwned, string name, bool onlyTradable);

		/// <summary>
		/// Price of one missing part of the card's set.
		/// </summary>
		IPrice GetCompletePrice(ICard card);

		/// <summary>
		/// Buys the missing parts of the card's set.
		/// </summary>
		void CompleteCard(ICard card);

		/// <summary>
		/// Trades a full set of parts for the card it makes.
		/// </summary>
		void RedeemCard(int partCardId);
	}
}

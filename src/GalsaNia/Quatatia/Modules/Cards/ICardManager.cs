using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// The card catalog with the player's holdings: lookup, shop and library lists, selling and
	/// the unlock price.
	/// </summary>
	public interface ICardManager
	{
		#region Lookup

		ICard GetCard(int cardId);

		ICard GetCardByNameAndType(string cardName, CardType type);

		/// <summary>
		/// The whole catalog.
		/// </summary>
		IEnumerable<ICard> GetCards();

		IEnumerable<ICard> GetShopCards();

		/// <summary>
		/// Cards the player holds or has unlocked.
		/// </summary>
		IEnumerable<ICard> GetUserCards();

		/// <summary>
		/// Reloads the catalog and then the library from the server.
		/// </summary>
		void RefreshCards();

		/// <summary>
		/// Adds a builder of card information, run on every card of the catalog when it loads.
		/// </summary>
		void RegisterCardInfoHandler(CardInfoHandler handler);

		#endregion

		#region Holdings

		void AddCard(ICard card, int amount = 1);

		/// <summary>
		/// Takes the holding the server reports for the card.
		/// </summary>
		void UpdateUserCard(ICard card);

		/// <summary>
		/// Asks the player how many to sell (or, for animals, release).
		/// </summary>
		void SellCard(ICard card);

		/// <summary>
		/// Premium price to unlock a card above the player's level.
		/// </summary>
		IPrice CalcUnlockPriceForCard(ICard card);

		#endregion
	}
}

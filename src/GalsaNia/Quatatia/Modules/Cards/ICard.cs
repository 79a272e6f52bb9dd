using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// A card of the catalog together with the player's holding of it (count, last use, manual
	/// unlock).
	/// </summary>
	public interface ICard : GalsaNia.Quatatia.Modules.Trade.ITradable
	{
		#region Catalog

		int Id { get; }

		string name { get; }

		CardType type { get; }

		int category { get; }

		CardRarity? rarity { get; }

		int stack_size { get; }

		bool unique { get; }

		bool in_shop { get; }

		bool in_trade { get; }

		bool in_giftshop { get; }

		string Dimension { get; }

		string FreeSpace { get; }

		int? parts { get; }

		int? redeemCardId { get; }

		IPrice Price { get; }

		string Translation { get; }

		string Description { get; }

		/// <summary>
		/// True for the blank card a list shows when it has none.
		/// </summary>
		bool IsEmpty { get; }

		/// <summary>
		/// Set while the card is offered in the gift shop.
		/// </summary>
		bool IsGiftCard { get; set; }

		#endregion

		#region Holding

		int Count { get; set; }

		/// <summary>
		/// Unix seconds of the last change of the holding.
		/// </summary>
		int LastAction { get; set; }

		bool ManuallyUnlocked { get; set; }

		/// <summary>
		/// Takes the holding of another instance of the same card.
		/// </summary>
		void Update(ICard card);

		void UpdateUserHasCardInfos(UserHasCardData data);

		#endregion

		#region Card infos

		T GetCardInfo<T>() where T : ICardInfo;

		IEnumerable<T> GetCardInfos<T>() where T : ICardInfo;

		#endregion
	}
}

/*
 * Wraps a catalog card and passes every ICard member through to it. Only two things live on the
 * wrapper itself: the Revealed flag and a parts value that can override the wrapped card's own.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// A card drawn from a booster: the catalog card, the number of its parts drawn (the card's
	/// own when not given) and whether it has been turned over.
	/// </summary>
	public class VOBoosterCard : ICard
	{
		#region Private Members

		private readonly ICard _card;
		private int? _parts;

		#endregion


		#region Constructor

		public VOBoosterCard(ICard card)
		{
			// A booster card given as the card keeps the card it wraps.
			var boosterCard = card as VOBoosterCard;
			// Wrapping therefore never nests, because the stored card is never a VOBoosterCard. A
			// null card is stored as it is, and every member that reads _card then throws
			// NullReferenceException.
			_card = boosterCard != null ? boosterCard._card : card;
		}

		#endregion


		#region Booster

		public bool Revealed { get; set; }

		public int? parts
		{
			// Setting a value overrides the card's parts, and setting null brings back the card's
			// own: with a card of 5 parts, setting 3 reads 3 and setting null reads 5 again.
			get { return _parts ?? _card.parts; }
			set { _parts = value; }
		}

		#endregion


		#region ICard Members

		public int Id { get { return _card.Id; } }

		public string name { get { return _card.name; } }

		public CardType type { get { return _card.type; } }

		public int category { get { return _card.category; } }

		public CardRarity? rarity { get { return _card.rarity; } }

		public int stack_size { get { return _card.stack_size; } }

		public bool unique { get { return _card.unique; } }

		public bool in_shop { get { return _card.in_shop; } }

		public bool in_trade { get { return _card.in_trade; } }

		public bool in_giftshop { get { return _card.in_giftshop; } }

		public string Dimension { get { return _card.Dimension; } }

		public string FreeSpace { get { return _card.FreeSpace; } }

		public int? redeemCardId { get { return _card.redeemCardId; } }

		public IPrice Price { get { return _card.Price; } }

		public string Translation { get { return _card.Translation; } }

		public string Description { get { return _card.Description; } }

		public bool IsEmpty { get { return _card.IsEmpty; } }

		/// <summary>
		/// These setters write to the wrapped card, so the change is seen by anything else that
		/// holds that card.
		/// </summary>
		public bool IsGiftCard { get { return _card.IsGiftCard; } set { _card.IsGiftCard = value; } }

		public int Count { get { return _card.Count; } set { _card.Count = value; } }

		public int LastAction { get { return _card.LastAction; } set { _card.LastAction = value; } }

		public bool ManuallyUnlocked { get { return _card.ManuallyUnlocked; } set { _card.ManuallyUnlocked = value; } }

		/// <summary>
		/// Only the wrapped card is updated; a parts override set on this wrapper stays in place.
		/// </summary>
		public void Update(ICard card)
		{
			_card.Update(card);
		}

		public void UpdateUserHasCardInfos(UserHasCardData data)
		{
			_card.UpdateUserHasCardInfos(data);
		}

		public T GetCardInfo<T>() where T : ICardInfo
		{
			return _card.GetCardInfo<T>();
		}

		public IEnumerable<T> GetCardInfos<T>() where T : ICardInfo
		{
			return _card.GetCardInfos<T>();
		}

		#endregion
	}
}

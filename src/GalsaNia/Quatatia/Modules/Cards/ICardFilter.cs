using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Selects cards by kind and category bits.
	/// </summary>
	public interface ICardFilter
	{
		CardType CardType { get; set; }

		int CardCategory { get; set; }

		IEnumerable<ICard> Filter(IEnumerable<ICard> cards);

		bool FilterCard(ICard card);

		/// <summary>
		/// A new filter taking the other filter's set values over this one's.
		/// </summary>
		ICardFilter OverwriteWith(ICardFilter anotherFilter);
	}
}

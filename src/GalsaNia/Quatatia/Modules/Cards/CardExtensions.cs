using System.Linq;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Helpers on cards.
	/// </summary>
	public static class CardExtensions
	{
		/// <summary>
		/// True when the card carries information of the given kind.
		/// </summary>
		public static bool HasCardInfo<T>(this ICard card) where T : ICardInfo
		{
			return card.GetCardInfos<T>().Any();
		}
	}
}

using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// A filter tab: the card kinds and category bits it shows, set in the scene.
	/// </summary>
	public class CardConfigurationComponent : MonoBehaviour
	{
		public CardType[] CardTypes = new CardType[0];

		public int CardCategory;

		/// <summary>
		/// A filter for all kinds of the tab combined and its category.
		/// </summary>
		public ICardFilter Filter
		{
			get { return new CardFilter(CardTypes.Aggregate(CardType.Unknown, (all, type) => all | type), CardCategory); }
		}
	}
}

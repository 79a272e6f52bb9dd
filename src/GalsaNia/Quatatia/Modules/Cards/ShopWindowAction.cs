using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// What the shop opens with: a preselected filter and card, the library instead of the shop,
	/// or (gift shop) the friend the cards are for.
	/// </summary>
	public class ShopWindowAction : BaseWindowAction
	{
		public CardFilter Filter { get; set; }

		/// <summary>
		/// Card to select; 0 selects none.
		/// </summary>
		public int CardId { get; set; }

		public bool IsOpenLibrary { get; set; }

		public IFriend Friend { get; set; }
	}
}

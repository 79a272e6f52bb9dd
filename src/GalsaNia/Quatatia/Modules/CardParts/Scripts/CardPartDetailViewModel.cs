namespace GalsaNia.Quatatia.Modules.CardParts.Scripts
{
	/// <summary>
	/// A card in the lists of card parts (parts overview, trade selection): the card view with its
	/// parts count; the lists select it by Selected.
	/// </summary>
	public class CardPartDetailViewModel : CardViewModel
	{
	}
}

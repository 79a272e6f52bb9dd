namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// A card list that shows the cards a filter lets through.
	/// </summary>
	public interface IFilteredCardList
	{
		void OnFilterCards(ICardFilter filter);
	}
}

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Rarity of a card; All (0) stands for no rarity filter.
	/// </summary>
	public enum CardRarity
	{
		All = 0,
		Common = 1,
		Uncommon = 2,
		Rare = 3,
		Unique = 4
	}
}

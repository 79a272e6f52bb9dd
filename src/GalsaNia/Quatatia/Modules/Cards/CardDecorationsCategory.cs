namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// The category enum of decoration cards (CardUtils.GetCategoryOfCardType returns its type); nothing in
	/// the game names a member yet.
	/// </summary>
	public enum CardDecorationsCategory
	{
	}
}

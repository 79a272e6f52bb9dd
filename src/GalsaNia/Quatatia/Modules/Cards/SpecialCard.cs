namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Card information of a card that acts at once when placed from the shop instead of being
	/// dragged into the park.
	/// </summary>
	public abstract class SpecialCard : ICardInfo
	{
		public ICard Card { get; set; }

		public int parts { get; set; }

		/// <summary>
		/// Does what the card stands for.
		/// </summary>
		public abstract void UseSpecialCard();
	}
}

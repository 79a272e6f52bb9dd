namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Extra information attached to a card (e.g. the parts of a part card), built from the card's
	/// extra JSON fields by a CardInfoHandler.
	/// </summary>
	public interface ICardInfo
	{
		/// <summary>
		/// The card this information belongs to.
		/// </summary>
		ICard Card { get; set; }

		int parts { get; set; }
	}
}

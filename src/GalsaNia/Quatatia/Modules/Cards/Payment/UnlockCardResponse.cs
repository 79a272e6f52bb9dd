namespace GalsaNia.Quatatia.Modules.Cards.Payment
{
	using GalsaNia.Quatatia.Payment;

	/// <summary>
	/// Answer of unlockCard: the shared payment result and, in Data.Card, the unlocked card.
	/// </summary>
	public class UnlockCardResponse : PaymentResponse
	{
		public UnlockCardData Data { get; set; }
	}
}

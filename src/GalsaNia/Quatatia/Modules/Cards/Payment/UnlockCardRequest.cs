namespace GalsaNia.Quatatia.Modules.Cards.Payment
{
	using GalsaNia.Quatatia.Payment;
	using GalsaNia.Quatatia.Payment.Requests;

	/// <summary>
	/// Unlocks a card above the player's level at the unlock price the card manager computed; the
	/// price is checked against the balance first, the unlock itself is done through
	/// CardPaymentService.
	/// </summary>
	public class UnlockCardRequest : BasePaymentRequest<CardPaymentService, UnlockCardResponse>
	{
		protected ICard _card;

		public UnlockCardRequest(ICard card, IPrice price, CardPaymentService paymentService)
			: base(price, 1, paymentService)
		{
			_card = card;
		}

		protected override void PerformPurchase()
		{
			Service.UnlockCard(_card, OnPerformPurchaseResult, OnPerformPurchaseFault);
		}
	}
}

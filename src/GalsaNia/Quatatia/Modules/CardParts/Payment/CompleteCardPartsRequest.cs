using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.CardParts.Payment
{
	/// <summary>
	/// Buys the parts a card part set still misses: one price per missing part.
	/// </summary>
	public class CompleteCardPartsRequest : BasePaymentRequest<CardPartService, CompleteCardPartsResponse>
	{
		private readonly ICard _card;

		public CompleteCardPartsRequest(ICard card, IPrice pricePerPart, int missingParts, CardPartService service)
			: base(pricePerPart, missingParts, service)
		{
			_card = card;
		}

		protected override void PerformPurchase()
		{
			Service.CompleteCard(_card.Id, OnPerformPurchaseResult, OnPerformPurchaseFault);
		}
	}
}

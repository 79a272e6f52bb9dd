/*
 * Payment request that buys some amount of one card. The base payment request gets the card's
 * price and the amount. PerformPurchase sends the card and amount to buyCard with the result and
 * fault handlers.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Payment
{
    using GalsaNia.Quatatia.Payment.Messages;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Messages;
    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.Payment;
    using GalsaNia.Quatatia.Payment.Requests;
    using GalsaNia.Quatatia.Modules.Notifications;
    using GalsaNia.Quatatia.Modules.Notifications.Messages;
    using GalsaNia.Quatatia.Services;

    public class BuyCardRequest : BasePaymentRequest<CardPaymentService, BuyCardResponse>
    {
        protected ICard _card;
        
        public BuyCardRequest(ICard card, int amount, CardPaymentService paymentService)
            : base(card.Price, amount, paymentService)
		{
            _card = card;
		}
		
		protected override void PerformPurchase()
		{
            Service.BuyCard(_card, _amount, OnPerformPurchaseResult, OnPerformPurchaseFault);
		}
    }
}

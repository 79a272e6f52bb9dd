/*
 * Exchanges premium currency for default currency. After a successful balance check, it asks for
 * confirmation with a popup showing the default currency the player would receive. Confirming
 * sends only the amount to the server, and the reply goes through the base class result handling.
 */
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Payment.Requests {
    public class ExchangeMoneyRequest : BasePaymentRequest<PaymentService, ExchangeMoneyResponse> {
        private float _premiumToDollarFactor;

        public ExchangeMoneyRequest(IPrice price, int amount, PaymentService paymentService, float premiumToDollarFactor) : base(price, amount, paymentService) {
            _premiumToDollarFactor = premiumToDollarFactor;
        }

        protected override void OnValidatePriceSuccess() {
            // Received default currency is the unit price times the factor times the amount,
            // truncated to an int. For example, 1 times 2.5 times 3 gives 7.
            var premium = new VOPrice(0, (int)(_selectedPrice.Price * _premiumToDollarFactor * _amount), Currency.Default, 0, 0, string.Empty);
            
            // Displayed text uses the amount times the factor without the unit price. For example,
            // amount 3 with factor 2.5 shows 7.5.
            var moneyText = ((_amount * _premiumToDollarFactor) + " " + Loca.Get("currency_" + Currency.Default.ToString().ToLower()));

            ShowConfirmationPopup(Loca.Get("purchase_exchange_money_title"), 
                Loca.Get("purchase_exchange_money_content", new[] {
                    "item", moneyText, 
                    "price", _amount.ToString(), 
                    "currency", Loca.Get("currency_" + Currency.Premium.ToString().ToLower())
                }), "trade", premium
            );
        }

        protected override void PerformPurchase() {
            Service.ExchangeMoney(_amount, OnPerformPurchaseResult, OnPerformPurchaseFault);
        }
    }
}

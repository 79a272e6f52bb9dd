/*
 * Pays for and sends acceptance of a trade offer. After the base validates the price, a
 * confirmation popup of the caller-given type is shown, and its accept button calls the base
 * OnPopupConfirmation. PerformPurchase calls the service with the offer and both card ids and
 * routes the result to the base callbacks. AcceptTradeOfferResponse carries the raw data that
 * CardPartTradeManager reads.
 */
using System;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications;


namespace GalsaNia.Quatatia.Modules.Trade.Payment
{
	public class AcceptTradeOfferResponse : PaymentResponse
	{
		public JToken Data { get; set; }
	}

	public class AcceptTradeOfferRequest<TTradable> : BasePaymentRequest<TradePaymentService, AcceptTradeOfferResponse> where TTradable : ITradable
	{
		private VOTradeOffer<TTradable> _offer;
		private string _slotType;
		private Type _type;

		public AcceptTradeOfferRequest(VOTradeOffer<TTradable> offer, IPrice price, string slotType, TradePaymentService paymentService, Type notificationType) : base(price, 1, paymentService)
		{
			_offer = offer;
			_slotType = slotType;
			_type = notificationType;
		}

		protected override void OnValidatePriceSuccess ()
		{
			// Personal offers use the friend texts with the offer's username; others use the
			// generic texts.
			var title = _offer.IsPersonalOffer ? Quatatia.Services.Loca.Get("trade_accept_friend_offer_confirm_headline") : Quatatia.Services.Loca.Get("trade_accept_offer_confirm_headline");
			var content = _offer.IsPersonalOffer ? Quatatia.Services.Loca.Get("trade_accept_friend_offer_confirm", "friend", _offer.Username) : Quatatia.Services.Loca.Get("trade_accept_offer_confirm");
			
			// A positive price swaps in the priced text; for example, price 5 with a currency
			// whose text is Gems looks up currency_gems for the currency word.
			if(_selectedPrice.Price > 0)
			{
				var amount = _selectedPrice.Price.ToString();
				var currency = Quatatia.Services.Loca.Get("currency_" + _selectedPrice.Currency.ToString().ToLower());
				content = _offer.IsPersonalOffer ? Quatatia.Services.Loca.Get("trade_accept_friend_offer_confirm_price", "friend", _offer.Username, "amount", amount, "currency", currency) : Quatatia.Services.Loca.Get("trade_accept_offer_confirm_price", "amount", amount, "currency", currency);
			}
			
			// The popup shows the offer from the accepter's side, with Offer holding the requested
			// card and Request the offered one. Its price comes from the first empty slot of the
			// card part trade manager. That manager must be the registered ITradeManager<ICard>
			// and have a free slot, or this throws.
			var notificationConfig = new NotificationConfig(
				_type,
				new NotificationButton[] {
					new NotificationButton(Quatatia.Services.Loca.Get("alert_button_accept"), OnPopupConfirmation)
				},
				new TradeNotificationData<TTradable>() {
					Title = title,
					Content = content,
					Offer = _offer.Request,
					Request = _offer.Offer,
					Price = (ServiceLocator.Instance.GetService<ITradeManager<ICard>>() as CardPartTradeManager).GetFirstEmptySlot().Price
				});

			Bus.Publish (new ShowPopupMessage (this, notificationConfig));
		}

		private void onBuy(INotification notification)
		{
			PerformPurchase();
		}

		protected override void PerformPurchase ()
		{
			// Sends the offer id, offered card id, requested card id and slot type; the result and
			// fault go to the base handlers.
			Service.AcceptTradeOffer(_offer.Id, _offer.Offer.Id, _offer.Request.Id, _slotType, OnPerformPurchaseResult, OnPerformPurchaseFault);
		}

		protected override void OnPerformPurchaseSuccess (AcceptTradeOfferResponse response)
		{
			base.OnPerformPurchaseSuccess (response);
		}
	}
}

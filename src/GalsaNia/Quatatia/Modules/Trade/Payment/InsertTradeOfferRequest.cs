/*
 * Pays for and submits a new trade offer built from an offered and a requested tradable, with an
 * optional target friend and a slot type.
 */
using System;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Modules.Friends;


namespace GalsaNia.Quatatia.Modules.Trade.Payment
{
	public class InsertTradeOfferResponse : PaymentResponse
	{
		public JToken Data { get; set; }
	}

	public class InsertTradeOfferRequest<TTradable> : BasePaymentRequest<TradePaymentService, InsertTradeOfferResponse> where TTradable : ITradable
	{
		private TTradable _offer;
		private TTradable _request;
		private bool _randomTrade;
		private Buddy _friend;
		private string _slotType;
		private Type _type;
		/// <summary>
		/// Passed unchanged to InsertTradeOffer.
		/// </summary>
		private bool failIfNoMatch;
		
		public InsertTradeOfferRequest(IPrice price, TTradable offer, TTradable request, string slotType, bool randomTrade, Buddy friend, TradePaymentService paymentService, Type notificationType, bool fail) : base(price, 1, paymentService)
		{
			_offer = offer;
			_request = request;
			_friend = friend;
			_randomTrade = randomTrade;
			_slotType = slotType;
			_type = notificationType;
			failIfNoMatch = fail;
		}
		
		protected override void PerformPurchase ()
		{
			// A random trade sends 0 and never reads _request, and no friend sends -1.
			// failIfNoMatch is passed through last, and the base callbacks receive the outcome.
			Service.InsertTradeOffer(_offer.Id, _randomTrade ? 0 : _request.Id, _slotType, _randomTrade, _friend != null ? _friend.Id : -1, OnPerformPurchaseResult, OnPerformPurchaseFault, failIfNoMatch);
		}

		protected override void OnPerformPurchaseSuccess (InsertTradeOfferResponse response)
		{
			base.OnPerformPurchaseSuccess (response);
		}
	}
}

using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Modules.Trade.Payment;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Trade
{
	/// <summary>
	/// Trading of one kind of tradable: keeps the player's trade slots and the offers of the last
	/// search, and places, accepts and cancels offers. The subclass turns the server's card ids
	/// into tradables (Append*Infos), takes back a card of a cancelled offer (RestoreTradeOffer)
	/// and names the popup type of its trades.
	/// </summary>
	public abstract class BaseTradeManager<T> : InitializableService, ITradeManager<T> where T : ITradable
	{
		#region Protected Members

		protected readonly TradeService _service;
		protected readonly TradePaymentService _paymentService;
		protected readonly IPaymentManager _payment;
		protected List<VOTradeSlot<T>> _tradeSlots = new List<VOTradeSlot<T>>();
		protected List<VOTradeOffer<T>> _offers = new List<VOTradeOffer<T>>();

		#endregion

		#region Private Members

		/// <summary>
		/// The last offer search, repeated by RefreshOffers().
		/// </summary>
		private Action _lastOffersRequest;

		#endregion

		protected BaseTradeManager(TradeService service, IMessageBus bus, TradePaymentService paymentService, IPaymentManager payment)
			: base(bus)
		{
			_service = service;
			_paymentService = paymentService;
			_payment = payment;
		}

		#region ITradeManager

		public List<VOTradeSlot<T>> TradeSlots
		{
			get { return _tradeSlots; }
		}

		public List<VOTradeOffer<T>> Offers
		{
			get { return _offers; }
		}

		public void RefreshTradeSlots()
		{
			_service.GetTradeSlots();
		}

		public void CancelOffer(int offerId)
		{
			_service.CancelOffer(offerId);
		}

		public void AcceptOffer(VOTradeOffer<T> offer, IPrice price, string slotType)
		{
			_payment.ExecuteRequest(new AcceptTradeOfferRequest<T>(offer, price, slotType, _paymentService, GetTradeNotificationType()));
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Places an offer of <paramref name="offer"/> for <paramref name="request"/> (any card when
		/// <paramref name="randomTrade"/>), to everyone or only to <paramref name="friend"/>.
		/// </summary>
		public void Trade(T offer, T request, IPrice price, string slotType, bool randomTrade, Buddy friend)
		{
			_payment.ExecuteRequest(new InsertTradeOfferRequest<T>(price, offer, request, slotType, randomTrade, friend, _paymentService, GetTradeNotificationType(), false));
		}

		/// <summary>
		/// Trades at once against any open offer that matches, and places nothing when none does.
		/// </summary>
		public void TradeAcceptAny(T offer, T request, IPrice price, string slotType, bool randomTrade, Buddy friend)
		{
			_payment.ExecuteRequest(new InsertTradeOfferRequest<T>(price, offer, request, slotType, randomTrade, friend, _paymentService, GetTradeNotificationType(), true));
		}

		/// <summary>
		/// Searches the offers of everyone that ask for one of <paramref name="ownCards"/> and give
		/// one of <paramref name="requestedCards"/>. The service's card lists are the offering
		/// player's, so they go in swapped, as in CardPartTradeManager's friends search.
		/// </summary>
		public void RefreshOffers(List<int> ownCards, List<int> requestedCards, bool groupMode)
		{
			_lastOffersRequest = () => _service.GetOffers(groupMode, false, true, requestedCards, ownCards);
			_lastOffersRequest();
		}

		/// <summary>
		/// Repeats the last offer search, if any.
		/// </summary>
		public void RefreshOffers()
		{
			if (_lastOffersRequest != null)
			{
				_lastOffersRequest();
			}
		}

		#endregion

		#region InitializableService

		/// <summary>
		/// Slots and offers name their tradables by card id, so trading starts once the card catalog is loaded.
		/// </summary>
		protected override IEnumerable<IInitializable> Dependencies
		{
			get { return new[] { ServiceLocator.Instance.GetService<ICardManager>() as IInitializable }; }
		}

		protected override void InitializeSelf()
		{
			_service.getTradeSlots.OnComplete += OnTradeSlots;
			_service.getOffers.OnComplete += OnOffers;
			_service.cancelOffer.OnComplete += OnOfferCanceled;
			_service.declineOffer.OnComplete += OnOfferDeclined;
			_service.getInsertPrice.OnComplete += OnInsertPrice;
			_service.getTradeSlots.OnError += OnError;
			_service.getOffers.OnError += OnError;
			_service.cancelOffer.OnError += OnError;
			_service.declineOffer.OnError += OnError;
			_service.getInsertPrice.OnError += OnError;

			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<AcceptTradeOfferResponse>>(OnTradeOfferAccepted));
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<InsertTradeOfferResponse>>(OnOfferInserted));
		}

		protected override void DeInitializeSelf()
		{
			_service.getTradeSlots.OnComplete -= OnTradeSlots;
			_service.getOffers.OnComplete -= OnOffers;
			_service.cancelOffer.OnComplete -= OnOfferCanceled;
			_service.declineOffer.OnComplete -= OnOfferDeclined;
			_service.getInsertPrice.OnComplete -= OnInsertPrice;
			_service.getTradeSlots.OnError -= OnError;
			_service.getOffers.OnError -= OnError;
			_service.cancelOffer.OnError -= OnError;
			_service.declineOffer.OnError -= OnError;
			_service.getInsertPrice.OnError -= OnError;
		}

		#endregion

		#region Subclass

		/// <summary>
		/// Fills the offer a slot holds, if its data names one.
		/// </summary>
		protected abstract void AppendTradeSlotInfos(JToken data, VOTradeSlot<T> slot);

		/// <summary>
		/// Fills Offer and Request of an offer found by a search.
		/// </summary>
		protected abstract void AppendTradeOfferInfos(JToken data, VOTradeOffer<T> offer);

		/// <summary>
		/// Takes back what a cancelled offer had put aside (the server's answer to cancelOffer).
		/// </summary>
		protected abstract void RestoreTradeOffer(JToken data);

		/// <summary>
		/// The popup type of the confirmation and result of a trade.
		/// </summary>
		protected abstract Type GetTradeNotificationType();

		protected virtual void OnTradeOfferAccepted(PaymentSuccessMessage<AcceptTradeOfferResponse> message)
		{
			_bus.Publish(new TradeOfferAcceptedMessage(this));
		}

		protected virtual void OnOfferInserted(PaymentSuccessMessage<InsertTradeOfferResponse> message)
		{
			_bus.Publish(new TradeOfferInserted(this) { Tradet = message.Response.Data.Value<bool>("traded") });
		}

		#endregion

		#region Private

		private void OnTradeSlots(JToken data)
		{
			var slots = new List<VOTradeSlot<T>>();
			foreach (JToken entry in data)
			{
				var slot = RemoteServices.Converter.DeserializeObject<VOTradeSlot<T>>(entry.ToString());
				AppendTradeSlotInfos(entry, slot);
				slots.Add(slot);
			}
			_tradeSlots = slots;
			_bus.Publish(new TradeSlotsChangedMessage(this));
		}

		private void OnOffers(JToken data)
		{
			var offers = new List<VOTradeOffer<T>>();
			foreach (JToken entry in data)
			{
				var offer = RemoteServices.Converter.DeserializeObject<VOTradeOffer<T>>(entry.ToString());
				AppendTradeOfferInfos(entry, offer);
				offers.Add(offer);
			}
			_offers = offers;
			_bus.Publish(new TradeOffersChangedMessage(this));
		}

		private void OnOfferCanceled(JToken data)
		{
			RestoreTradeOffer(data);
			_bus.Publish(new TradeOfferCanceledMessage(this));
		}

		private void OnOfferDeclined(JToken data)
		{
			_bus.Publish(new TradeOfferDeclinedMessage(this));
		}

		private void OnInsertPrice(GetInserPriceResponse response)
		{
			_bus.Publish(new InsertPriceReceivedMessage(this, response.Identifier, response.Price));
		}

		private void OnError(WebError error)
		{
			Logger.Log("[Trade] request failed: " + error.message, LogLevel.Debug);
		}

		#endregion
	}
}

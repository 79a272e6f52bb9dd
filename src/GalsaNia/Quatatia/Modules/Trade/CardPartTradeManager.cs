/*
 * Maps trade backend data onto card parts and turns trade events into popups. InitializeSelf
 * registers one handler per trade notification type. Each handler resolves card ids through the
 * card part manager and uses a rarity-based random placeholder when no requested card is given.
 * Most handlers also attach an OnClose callback that re-fetches slots, parts, balance or offers.
 * The payment success overrides show a result popup and write the returned cards into the card
 * manager before delegating to the base class. Finishing a slot cooldown takes two steps:
 * FinishTradeslotCooldown stores the slot and price, and the popup's OK button sends the payment
 * request built from them.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Trade.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Trade.Payment;
using GalsaNia.Quatatia.Modules.CardParts;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using System;

namespace GalsaNia.Quatatia.Modules.Trade {
	
	public class CardPartTradeManager : BaseTradeManager<ICard> {
		
		/// <summary>
		/// Backend notification type keys; each one is registered with its own handler in
		/// InitializeSelf.
		/// </summary>
		private const int EN_NOTIFICATION_TYPE_TRADE_CARDS_TRADED = 110;
		private const int EN_NOTIFICATION_TYPE_TRADE_CARD_RETURNED = 111;
		private const int EN_NOTIFICATION_TYPE_TRADE_FRIEND_TRADE = 112;
		private const int EN_NOTIFICATION_TYPE_TRADE_OFFER_DECLINED = 113;
		private const int EN_NOTIFICATION_TYPE_TRADE_OFFER_CANCELED = 114;
		
		private ICardPartManager _cardPartManager;
		private ICardManager _cardManager;
		private IBackendNotificationManager _notifications;
		private ILocalization _loca;
		private IStatistics _statistics;

		/// <summary>
		/// Slot id and price saved by FinishTradeslotCooldown and read back when its popup is
		/// confirmed; a later call before confirmation overwrites both, so the confirmation pays
		/// for the latest slot.
		/// </summary>
		private int finishTradeslotId;
		private IPrice finishTradeslotPrice;

		public Buddy SelectedBuddy { get; set; }

		public CardPartTradeManager(
			TradeService service, 
			IMessageBus bus, 
			TradePaymentService paymentService,
			IPaymentManager payment,
			ICardPartManager partManager,
			ICardManager cardManager,
			IBackendNotificationManager notifications,
			ILocalization loca,
			IStatistics statistics) : base(service, bus, paymentService, payment)
		{
			_cardPartManager = partManager;
			_cardManager = cardManager;
			_notifications = notifications;
			_loca = loca;
			_statistics = statistics;
		}
		
		protected override void InitializeSelf()
		{
			base.InitializeSelf ();
			
			// The subscription is handed to the base cleanup list; its handler refreshes trade
			// slots once a cooldown purchase succeeds.
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<FinishTradeslotCooldownResponse>>(OnCooldownFinished));
			
			// Handler for a completed trade. Offer shows the lost_card part and Request shows the
			// gained_card part, while the subtitles read gained on the left and traded on the
			// right. Closing the popup refreshes slots, card parts and the trades statistic.
			_notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TRADE_CARDS_TRADED, (notification) => {
				var notificationConfig = new NotificationConfig(
					typeof(TradeBackendNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_ok"), null)
					},
					new TradeBackendNotificationData<ICard>() {
						Content = _loca.GetString("trade_cards_friend_traded_content", "friend", notification.Params["friend"].Value<string>("username")),
						Title = _loca.GetString("trade_cards_friend_traded_headline"),
						Id = notification.Id,
						Offer = _cardPartManager.GetCard(notification.Params.Value<int>("lost_card")),
						Request = _cardPartManager.GetCard(notification.Params.Value<int>("gained_card")),
						OnClose = OnCardsTraded,
						LeftSubTitle = _loca.GetString("trade_gained_card"),
						RightSubTitle = _loca.GetString("trade_traded_card")
					});
				
				return notificationConfig;
			});
			
			_notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TRADE_CARD_RETURNED, (notification) => {
				var offer = _cardPartManager.GetCard(notification.Params.Value<int>("offer_card"));
				// A missing or null request_card makes the nullable comparison false, as does 0,
				// so the popup shows a random placeholder named from the offer's lowercased rarity
				// text; a rarity printing as Rare yields random_part_rare.
				var request = notification.Params.Value<int?>("request_card") > 0 ? _cardPartManager.GetCard(notification.Params.Value<int>("request_card")) : new VORandomCard("random_part_" + offer.rarity.ToString().ToLower(), offer.rarity);
				var notificationConfig = new NotificationConfig(
					typeof(TradeBackendNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_ok"), null)
					},
					new TradeBackendNotificationData<ICard>() {
						Content = _loca.GetString("trade_offer_expired_advisor_content"),
						Title = _loca.GetString("trade_offer_expired_advisor_headline"),
						Id = notification.Id,
						Offer = offer,
						Request = request,
						OnClose = OnTradeCardReturned,
						LeftSubTitle = _loca.GetString("trade_declined_offer_offered_card_headline"),
						RightSubTitle = _loca.GetString("trade_declined_offer_requested_card_headline")
					});
				
				return notificationConfig;
			});
			
			// Friend trade offer with two buttons: the first opens the trade window and the second
			// only dismisses. No OnClose is set, so nothing is refreshed.
			_notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TRADE_FRIEND_TRADE, (notification) => {
				var offer = _cardPartManager.GetCard(notification.Params.Value<int>("offer_card"));
				// Both checks must pass for a real requested card; otherwise the random
				// placeholder is used, and the content below switches to the any-card text by
				// testing for that placeholder type.
				var request = notification.Params.Value<int?>("request_card") > 0 && notification.Params.Value<int>("request_card") > 0  ? _cardPartManager.GetCard(notification.Params.Value<int>("request_card")) : new VORandomCard("random_part_" + offer.rarity.ToString().ToLower(), offer.rarity);
				var notificationConfig = new NotificationConfig(
					typeof(TradeBackendNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_trade_overview"), OnGotoTradeClicked),
						new NotificationButton(_loca.GetString("alert_button_not_now"), null)
					},
					new TradeBackendNotificationData<ICard>() {
						Content = request is VORandomCard ? _loca.GetString("trade_friend_trade_notification_content_any", "friend", notification.Params["friend"].Value<string>("username"), "offer", offer.Translation) : _loca.GetString("trade_friend_trade_notification_content", "friend", notification.Params["friend"].Value<string>("username"), "offer", offer.Translation, "request", request.Translation),
						Title = _loca.GetString("trade_friend_trade_notification_headline", "friend", notification.Params["friend"].Value<string>("username")),
						Id = notification.Id,
						Offer = offer,
						Request = request,
						LeftSubTitle = _loca.GetString("trade_friend_offered_card"),
						RightSubTitle = _loca.GetString("trade_friend_requested_card")
					});
				
				return notificationConfig;
			});
			
			_notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TRADE_OFFER_DECLINED, (notification) => {
				var offer = _cardPartManager.GetCard(notification.Params.Value<int>("offered_card"));
				// Here only a non-null requested_card matters, so a present 0 is still looked up
				// as a card id instead of becoming a placeholder.
				var request = notification.Params.Value<int?>("requested_card") != null  ? _cardPartManager.GetCard(notification.Params.Value<int>("requested_card")) : new VORandomCard("random_part_" + offer.rarity.ToString().ToLower(), offer.rarity);
				// A present, non-empty username selects the friend decline text naming that user;
				// otherwise the generic decline text is used.
				var friendTrade = notification.Params["username"] != null && notification.Params.Value<string>("username") != string.Empty;
				var notificationConfig = new NotificationConfig(
					typeof(TradeBackendNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_ok"), null)
					},
					new TradeBackendNotificationData<ICard>() {
						Content = friendTrade ? _loca.GetString("trade_declined_friend_offer", "user", notification.Params.Value<string>("username")) : _loca.GetString("trade_declined_offer"),
						Title = _loca.GetString("trade_declined_offer_headline"),
						Id = notification.Id,
						Offer = offer,
						Request = request,
						OnClose = OnTradeDeclined,
						RightSubTitle = _loca.GetString("trade_declined_offer_requested_card_headline"),
						LeftSubTitle = _loca.GetString("trade_declined_offer_offered_card_headline")
					});
				
				return notificationConfig;
			});


			// The cancellation popup always uses the friend text with the username, and closing it
			// triggers RefreshOffers.
			_notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_TRADE_OFFER_CANCELED, (notification) => {
				var offer = _cardPartManager.GetCard(notification.Params.Value<int>("offered_card"));
				var request = notification.Params.Value<int?>("requested_card") != null ? _cardPartManager.GetCard(notification.Params.Value<int>("requested_card")) : new VORandomCard("random_part_" + offer.rarity.ToString().ToLower(), offer.rarity);
				var notificationConfig = new NotificationConfig(
					typeof(TradeBackendNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_ok"), null)
					},
					new TradeBackendNotificationData<ICard>() {
						Content = _loca.GetString("trade_canceled_friend_offer", "user", notification.Params.Value<string>("username")),
						Title = _loca.GetString("trade_canceled_offer_headline"),
						Id = notification.Id,
						Offer = offer,
						Request = request,
						OnClose = OnTradeCanceled,
						LeftSubTitle = _loca.GetString("trade_declined_offer_offered_card_headline"),
						RightSubTitle = _loca.GetString("trade_declined_offer_requested_card_headline")
					});
				
				return notificationConfig;
			});
			
			// Marked initialized only after every handler is registered; the initial trade slot
			// fetch is issued last.
			IsInitializedSelf = true;
			
			_service.GetTradeSlots();
		}
		
		private void OnCooldownFinished(PaymentSuccessMessage<FinishTradeslotCooldownResponse> response)
		{
			RefreshTradeSlots();
		}
		
		private void OnGotoTradeClicked(INotification notification)
		{
			// Opens TradeWindow through a Navigate bus message in RessourcesUsable mode.
			_bus.Publish(new Navigate(this, typeof(TradeWindow), NavigateAction.Show, WindowMode.RessourcesUsable));
		}

		private void OnCardsTraded(INotification notification)
		{
			RefreshTradeSlots();
			_cardPartManager.RetrieveCardParts();
			_statistics.RefreshStat("trades");
		}

		private void OnTradeCardReturned(INotification notification)
		{
			_cardPartManager.RetrieveCardParts();
		}

		private void OnTradeDeclined(INotification notification)
		{
			_payment.RefreshBalance();
			_cardPartManager.RetrieveCardParts();
			RefreshTradeSlots();
		}

		private void OnTradeCanceled(INotification notification)
		{
			RefreshOffers();
		}
		
		/// <summary>
		/// Forwards to the service with requestedCards before ownCards and a fixed true in third
		/// position, so callers pass their own cards first here.
		/// </summary>
		public void RefreshOffers(List<int> ownCards, List<int> requestedCards, bool groupMode, bool onlyFriends)
		{
			_service.GetOffers(groupMode, onlyFriends, true, requestedCards, ownCards);
		}

		/// <summary>
		/// Only slots whose data has an offer_card get an Offer. The whole slot JSON is
		/// deserialized into the offer, then its Offer and Request are replaced by card part
		/// lookups using each nested card_id.
		/// </summary>
		protected override void AppendTradeSlotInfos (JToken data, VOTradeSlot<ICard> slot)
		{
			if(data["offer_card"] != null)
			{
				var offer = RemoteServices.Converter.DeserializeObject<VOTradeOffer<ICard>>(data.ToString());
				var offerData = data["offer_card"];
				offer.Offer = _cardPartManager.GetCard(offerData.Value<int>("card_id"));

				// A missing key and an explicit JSON null both count as no requested card, giving
				// a random placeholder of the offered card's rarity.
				if(data["request_card"] != null && data["request_card"].Type != JTokenType.Null)
				{
					var requestData = data["request_card"];
					offer.Request = _cardPartManager.GetCard(requestData.Value<int>("card_id"));
				}
				else
				{
					offer.Request = new VORandomCard("random_part_" + offer.Offer.rarity.ToString().ToLower(), offer.Offer.rarity);
				}
				slot.Offer = offer;
			}
		}

		/// <summary>
		/// Deserializes the offer data as a card and writes it back into the user's cards in the
		/// card manager.
		/// </summary>
		protected override void RestoreTradeOffer (JToken data)
		{
			_cardManager.UpdateUserCard(RemoteServices.Converter.DeserializeObject<VOCard>(data.ToString()));
		}

		protected override void AppendTradeOfferInfos (JToken data, VOTradeOffer<ICard> offer)
		{
			// Unlike slot data, offers resolve offer_id and request_id through the card manager,
			// not the card part manager.
			offer.Offer = _cardManager.GetCard(data.Value<int>("offer_id"));

			// A missing or null request_id yields the rarity-based random placeholder.
			if(data["request_id"] != null && data.Value<int?>("request_id") != null)
			{
				offer.Request = _cardManager.GetCard(data.Value<int>("request_id"));
			}
			else
			{
				offer.Request = new VORandomCard("random_part_" + offer.Offer.rarity.ToString().ToLower(), offer.Offer.rarity);
			}
		}

		protected override void OnTradeOfferAccepted (PaymentSuccessMessage<AcceptTradeOfferResponse> message)
		{
			var data = message.Response.Data;

			// When traded is true, the locals are filled from the opposite keys, so the popup's
			// left side shows the response's lost_card and its right side shows gained_card. The
			// card from gained_card is then written to the card manager and the slots are
			// refreshed.
			if(data.Value<bool>("traded"))
			{
				var lostCard = RemoteServices.Converter.DeserializeObject<VOCard>(data["gained_card"].ToString());
				var gainedCard = RemoteServices.Converter.DeserializeObject<VOCard>(data["lost_card"].ToString());

				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(
					typeof(TradeNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_ok"), null)
					},
					new TradeNotificationData<ICard>() {
						Content = _loca.GetString("trade_cards_friend_traded_content"),
						Title = _loca.GetString("trade_cards_friend_traded_headline"),
						Offer = gainedCard,
						Request = lostCard,
						LeftSubTitle = _loca.GetString("trade_gained_card"),
						RightSubTitle = _loca.GetString("trade_traded_card")
					})));
				
				_cardManager.UpdateUserCard(lostCard);
				RefreshTradeSlots();
			}
			
			// Runs whether or not a trade happened, so the lost_card entry is always written back
			// before the base class handles the message.
			_cardManager.UpdateUserCard(RemoteServices.Converter.DeserializeObject<VOCard>(data["lost_card"].ToString()));
			
			base.OnTradeOfferAccepted(message);
		}

		protected override void OnOfferInserted (PaymentSuccessMessage<InsertTradeOfferResponse> message)
		{
			var data = message.Response.Data;
			
			// Same popup and card updates as an accepted offer when traded is true.
			if(data.Value<bool>("traded"))
			{
				var lostCard = RemoteServices.Converter.DeserializeObject<VOCard>(data["gained_card"].ToString());
				var gainedCard = RemoteServices.Converter.DeserializeObject<VOCard>(data["lost_card"].ToString());
				
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(
					typeof(TradeNotification),
					new NotificationButton[] {
						new NotificationButton(_loca.GetString("alert_button_ok"), null)
					},
					new TradeNotificationData<ICard>() {
						Content = _loca.GetString("trade_cards_friend_traded_content"),
						Title = _loca.GetString("trade_cards_friend_traded_headline"),
						Offer = gainedCard,
						Request = lostCard,
						LeftSubTitle = _loca.GetString("trade_gained_card"),
						RightSubTitle = _loca.GetString("trade_traded_card")
					})));
				
				_cardManager.UpdateUserCard(lostCard);
			}

			_cardManager.UpdateUserCard(RemoteServices.Converter.DeserializeObject<VOCard>(data["lost_card"].ToString()));

			base.OnOfferInserted (message);
			
			// Unlike the accept path, slots are refreshed unconditionally and only after the base
			// class has processed the insert.
			RefreshTradeSlots();
		}
		
		protected override Type GetTradeNotificationType ()
		{
			return typeof(TradeNotification);
		}
		
		/// <summary>
		/// Linear scan in _tradeSlots order that returns the first slot without an Offer, or null
		/// when every slot is occupied or there are none; AcceptTradeOfferRequest reads its Price.
		/// </summary>
		public VOTradeSlot<ICard> GetFirstEmptySlot()
		{
			VOTradeSlot<ICard> result = null;
			
			foreach(var slot in _tradeSlots)
			{
				if(slot.Offer == null)
				{
					result = slot;
					break;
				}
			}
			
			return result;
		}

		/// <summary>
		/// First step of cooldown acceleration: stores the slot and price, then shows a
		/// confirmation popup with the price and a diamond icon. Nothing is charged until OK calls
		/// FinishTradeslotCooldownConfirmed.
		/// </summary>
		public void FinishTradeslotCooldown(int slotId, IPrice price)
		{
			finishTradeslotId = slotId;
			finishTradeslotPrice = price;
			
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(
				typeof(StandardNotification),
				new NotificationButton[] {
					new NotificationButton(Loca.Get("alert_button_ok"), FinishTradeslotCooldownConfirmed)
				},
				new StandardNotificationData() {
					Title = Loca.Get("title_accelerate_trade_slot"),
					Content = Loca.Get("text_accelerate_trade_slot"),
					Icon = "icon_diamond",
					Price = price
				})));
		}

		/// <summary>
		/// Builds the payment request from the stored fields, so it must run after
		/// FinishTradeslotCooldown; the InitializeSelf subscription listens for the matching
		/// payment success message.
		/// </summary>
		public void FinishTradeslotCooldownConfirmed(INotification notification)
		{
			var request = new FinishTradeslotCooldownRequest(finishTradeslotPrice, finishTradeslotId, _paymentService);
			_payment.ExecuteRequest(request);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Modules.Trade.Scripts;
using GalsaNia.Quatatia.Payment;
using GameHost;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// Card trades through the started game and the server stand-in; the server's second user
/// ("friend") holds an open offer (a rhino part for a lion part) and plays the trade partner.
/// </summary>
public class TradeTests : JobTest
{
	/// <summary>Card parts (what is traded): the friend offers a rhino part for a lion part.</summary>
	private const int LionPart = 601, RhinoPart = 602;

	private bool _terminated;

	private User Friend => _server.State.Users.First(u => u.Login == "friend");

	/// <summary>Starts the game of a player with two lion parts, waits for the trade slots and notes a fatal error (the game's restart).</summary>
	private CardPartTradeManager Start(string deviceId)
	{
		_server.State.AddCards(_server.State.UserOfDevice(deviceId), LionPart, 2);
		StartGame(deviceId);
		Get<IMessageBus>().Subscribe<TerminateGameMessage>(m => _terminated = true);
		var trade = (CardPartTradeManager)Get<ITradeManager<ICard>>();
		Assert.True(Player.RunUntil(() => trade.TradeSlots.Count == 2, 10));
		return trade;
	}

	/// <summary>
	/// Opens the trade window's slot list (from the menu) and waits until its first row shows a slot
	/// in the given state.
	/// </summary>
	private static void ShowSlots(System.Func<VOTradeSlot<ICard>, bool> first)
	{
		if (!(Navigator.Instance.CurrentWindow is TradeWindow))
		{
			Player.Execute("send UIRoot/HUD/MenuButtons OpenTradeWindow");
		}
		Player.Execute("send Navigator/TradeWindow ShowTradeSlotSelection");
		TradeSlotViewModel[] rows = null;
		Assert.True(Player.RunUntil(() => (rows = Object.FindObjectsOfType<TradeSlotViewModel>()).Length == 2 && rows[0].TradeSlot != null && first(rows[0].TradeSlot), 5));
	}

	private bool SlotsChanged(CardPartTradeManager trade, System.Func<List<VOTradeSlot<ICard>>, bool> condition)
	{
		return Player.RunUntil(() => condition(trade.TradeSlots), 10);
	}

	[Fact]
	public void OfferToAFriendIsPlacedInASlotAndCancelled()
	{
		var me = _server.State.UserOfDevice("trade-offer");
		_server.Invoke("Friends", "createInviteByUsername", Friend, me.Username);
		_server.Invoke("Friends", "acceptInvite", me, (int)me.Notifications.Last()["Params"]["id"]);
		// Without the friend's own offer, which would match at once.
		_server.State.Offers.Clear();
		CardPartTradeManager trade = Start("trade-offer");
		var cards = Get<ICardManager>();
		int money = me.Money;
		const string Slots = "Navigator/TradeWindow/SlotSelection/PagedListConfig/", Selection = "Navigator/TradeWindow/TradeSelection/";

		// The first slot's row, then the own part (the lion part) and the wanted one (the second: the rhino part).
		void PlaceOffer()
		{
			ShowSlots(slot => slot.Offer == null);
			Player.Execute("click " + Slots + "Slot0");
			Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains(Selection + "RequestedCardsGrid/RequestedCardsPrefab(Clone)#1 "), 5));
			Player.Execute("click " + Selection + "OwnCardsGrid/OwnCardsPrefab(Clone)");
			Player.Execute("click " + Selection + "RequestedCardsGrid/RequestedCardsPrefab(Clone)#1");
			Player.Execute("click " + Selection + "TradeButton");

			// The partner popup lists "anyone" and the friends; the friend's name is clicked.
			const string Partner = "PopupManager/ChooseTradePartnerNotification/ContentGrid/Prefab(Clone)#1/Name";
			Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains(Partner + " [Transform, UILabel text=\"" + Friend.Username + "\""), 10));
			Player.Execute("click " + Partner);
			Player.Execute("click PopupManager/ChooseTradePartnerNotification/ButtonContainer/Button0");
			Assert.Equal(Friend.Username, trade.SelectedBuddy.Name);
			Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup is CreateTradeNotification, 5));
			Player.Execute("send PopupManager/CreateTradeNotification OnOkay");
			Assert.True(SlotsChanged(trade, slots => slots.Any(s => s.Offer != null)));
		}
		PlaceOffer();
		VOTradeOffer<ICard> offer = trade.TradeSlots.Single(s => s.Offer != null).Offer;
		Assert.Equal(new[] { LionPart, RhinoPart }, new[] { offer.Offer.Id, offer.Request.Id });
		Assert.Equal("new", offer.State);
		Assert.Equal(1, cards.GetCard(LionPart).Count);
		Assert.Equal(money - 50, me.Money);
		Assert.Contains(Friend.Notifications, n => (int)n["Type"] == 112);

		// The slot's cancel button withdraws the offer: the part comes back, the slot list asks for the slots again
		// and the row shows the empty slot, with no cancel button.
		ShowSlots(slot => slot.Offer != null);
		Player.Execute("click " + Slots + "Slot0/Occupied/CancelButton");
		Assert.True(Player.RunUntil(() => cards.GetCard(LionPart).Count == 2, 10));
		Assert.True(SlotsChanged(trade, slots => slots.All(s => s.Offer == null)));
		Assert.True(Player.RunUntil(() => !Player.Execute("tree").Contains(Slots + "Slot0/Occupied"), 5));
		Assert.Equal(2, _server.State.CountOf(me, LionPart));
		Assert.Empty(_server.State.Offers);

		// A second offer goes into the slot and is cancelled the same way.
		PlaceOffer();
		ShowSlots(slot => slot.Offer != null);
		Player.Execute("click " + Slots + "Slot0/Occupied/CancelButton");
		Assert.True(SlotsChanged(trade, slots => slots.All(s => s.Offer == null)));
		Assert.Empty(_server.State.Offers);
		Assert.False(_terminated);
	}

	[Fact]
	public void OfferFoundInTheTradeWindowIsTradedAtOnce()
	{
		CardPartTradeManager trade = Start("trade-window");
		var cards = Get<ICardManager>();
		Get<IMessageBus>().Publish(new Navigate(this, typeof(TradeWindow), NavigateAction.Show, WindowMode.FullyModal));
		Player.Execute("send Navigator/TradeWindow OnTab2");

		// The offers tab searches, grouped, the offers that ask for a part the player holds.
		Assert.True(Player.RunUntil(() => trade.Offers.Count == 1, 10));
		VOTradeOffer<ICard> offer = trade.Offers.Single();
		Assert.Equal(new[] { RhinoPart, LionPart }, new[] { offer.Offer.Id, offer.Request.Id });
		TradeWindow.Instance.AcceptOffer(offer);

		Assert.True(Player.RunUntil(() => cards.GetCard(RhinoPart).Count == 1 && cards.GetCard(LionPart).Count == 1, 10));
		Assert.Empty(_server.State.Offers);
		Assert.Equal(4, _server.State.CountOf(Friend, LionPart) + _server.State.CountOf(Friend, RhinoPart));
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup is TradeNotification, 5));
		Assert.False(_terminated);
	}

	/// <summary>
	/// The offers tab left while its list is still being laid out builds the list again when it is
	/// shown again.
	/// </summary>
	[Fact]
	public void OffersTabLeftWhileItsListIsBuiltIsBuiltAgain()
	{
		Start("trade-window");
		Get<IMessageBus>().Publish(new Navigate(this, typeof(TradeWindow), NavigateAction.Show, WindowMode.FullyModal));
		Player.Execute("send Navigator/TradeWindow OnTab2");
		Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<TradeOfferEntry>().Length == 1, 10));

		Player.Execute("send Navigator/TradeWindow OnTab1");
		_server.State.Offers.Clear();
		Player.Execute("send Navigator/TradeWindow OnTab2");
		Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<TradeOfferEntry>().Length == 0 && TradeWindow.Instance.TradeOffersSelection.NoOffersLabel.activeSelf, 10));
	}

	[Fact]
	public void PlacedOfferTakenByTheFriendIsReportedAndItsPartsCount()
	{
		_server.State.Offers.Clear();
		CardPartTradeManager trade = Start("trade-taken");
		var cards = Get<ICardManager>();
		VOTradeSlot<ICard> slot = trade.GetFirstEmptySlot();
		trade.Trade(cards.GetCard(LionPart), null, slot.Price, slot.Identifier, true, null);
		Assert.True(SlotsChanged(trade, slots => slots.Any(s => s.Offer != null && s.Offer.Request is VORandomCard)));

		// The friend gives a rhino part for it; the game hears of it by a backend notification.
		_server.Invoke("Payment", "acceptTradeOffer", Friend, trade.TradeSlots.Single(s => s.Offer != null).Offer.Id, LionPart, RhinoPart, "trade_slot_2");
		((BackendNotificationManager)Get<IBackendNotificationManager>()).RefreshNotifications();
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup is TradeBackendNotification, 10));
		Player.Execute("click PopupManager/TradeBackendNotification/ButtonContainer/Button0");

		Assert.True(Player.RunUntil(() => cards.GetCard(RhinoPart).Count == 1, 10));
		Assert.True(SlotsChanged(trade, slots => slots.All(s => s.Offer == null)));
		Assert.True(Player.RunUntil(() => Get<IStatistics>().GetStat("trades") == 1, 10));
		Assert.False(_terminated);
	}

	[Fact]
	public void FoundOfferIsAcceptedAndItsSlotCoolsDown()
	{
		CardPartTradeManager trade = Start("trade-accept");
		var cards = Get<ICardManager>();
		var offers = new List<VOTradeOffer<ICard>>();
		Get<IMessageBus>().Subscribe<TradeOffersChangedMessage>(m => offers = trade.Offers);
		bool accepted = false;
		Get<IMessageBus>().Subscribe<TradeOfferAcceptedMessage>(m => accepted = true);

		trade.RefreshOffers(new List<int> { LionPart }, new List<int> { RhinoPart }, false);
		Assert.True(Player.RunUntil(() => offers.Count == 1, 10));
		VOTradeOffer<ICard> offer = offers.Single();
		Assert.Equal(Friend.Username, offer.Username);
		VOTradeSlot<ICard> slot = trade.GetFirstEmptySlot();
		trade.AcceptOffer(offer, slot.Price, slot.Identifier);
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup is TradeNotification, 5));
		Player.Execute("click PopupManager/TradeNotification/ButtonContainer/Button0");

		Assert.True(Player.RunUntil(() => accepted, 10));
		Assert.True(SlotsChanged(trade, slots => slots.Any(s => s.Offer != null && s.Offer.State == "accepted")));
		Assert.Equal(1, cards.GetCard(RhinoPart).Count);
		Assert.Equal(1, cards.GetCard(LionPart).Count);
		Assert.True(trade.TradeSlots.Single(s => s.Offer != null).OccupiedDeltaTime.GetRemainingSeconds() > 3000);
		Assert.False(_terminated);
	}

	[Fact]
	public void SlotCooldownIsSkippedForPremium()
	{
		var me = _server.State.UserOfDevice("trade-skip");
		me.Premium = 1000;
		_server.State.AddCards(me, LionPart, 1);
		_server.Invoke("Payment", "acceptTradeOffer", me, 21, RhinoPart, LionPart, "trade_slot_1");
		CardPartTradeManager trade = Start("trade-skip");
		var balance = Get<IBalanceProvider>();
		// The cooling slot's row in the trade window's slot list (the first slot).
		ShowSlots(slot => slot.Offer != null);

		Player.Execute("send Navigator/TradeWindow/SlotSelection/PagedListConfig/Slot0 OnFinishCooldown");
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup != null, 5));
		Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");

		Assert.True(SlotsChanged(trade, slots => slots.All(s => s.Offer == null)));
		// 60 minutes left: 2 * 60^1.5 gems.
		Assert.Equal(1000 - 930, me.Premium);
		Assert.Equal(me.Premium, balance.Balance.GetBalance(Currency.Premium));
		Assert.False(_terminated);
	}
}

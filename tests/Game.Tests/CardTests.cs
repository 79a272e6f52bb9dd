using System;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GameHost;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// Shop and card purchases through the started game and the server stand-in.
/// </summary>
public class CardTests : JobTest
{
	[Fact]
	public void BoughtCardLandsInTheLibraryAndTheBalanceDrops()
	{
		User user = StartGame("cards-buy");
		var cards = Get<ICardManager>();
		Assert.True(Player.RunUntil(() => cards.GetShopCards() != null && cards.GetShopCards().Any(each => each.Id == 102), 10));
		var balance = Get<IBalanceProvider>();
		int money = balance.Balance.GetBalance(Currency.Default);
		int held = _server.State.CountOf(user, 102);

		Get<IPaymentManager>().ExecuteRequest(new BuyCardRequest(cards.GetCard(102), 1, Get<CardPaymentService>()));

		Assert.True(Player.RunUntil(() => _server.State.CountOf(user, 102) == held + 1 && balance.Balance.GetBalance(Currency.Default) == money - 300, 10));
		Assert.Equal(user.Money, balance.Balance.GetBalance(Currency.Default));
	}

	[Fact]
	public void ShortBalanceShowsAPopupAndCallsNoServer()
	{
		User user = StartGame("cards-short");
		var cards = Get<ICardManager>();
		Assert.True(Player.RunUntil(() => cards.GetShopCards() != null && cards.GetShopCards().Any(each => each.Id == 101), 10));
		ShowPopupMessage popup = null;
		Get<IMessageBus>().Subscribe<ShowPopupMessage>(message => popup = message);
		int money = user.Money;
		int held = _server.State.CountOf(user, 101);

		Get<IPaymentManager>().ExecuteRequest(new BuyCardRequest(cards.GetCard(101), 10000, Get<CardPaymentService>()));
		Player.RunUntil(() => false, 1);

		Assert.NotNull(popup);
		Assert.Equal(held, _server.State.CountOf(user, 101));
		Assert.Equal(money, user.Money);
	}
}

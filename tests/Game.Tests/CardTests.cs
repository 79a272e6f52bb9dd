using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Payment.Requests;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// Shop, bank and payments through the started game, its windows' own buttons and the server stand-in.
/// </summary>
public class CardTests : JobTest
{
	/// <summary>
	/// Path prefix of the shop window in the scene tree; item and button names are appended to it,
	/// so it ends with a slash.
	/// </summary>
	private const string Shop = "Navigator/ShopWindow/";

	/// <summary>
	/// Read anew on every access, so a RunUntil condition sees the balance change once the server's
	/// answer is applied.
	/// </summary>
	private int Money => Get<IBalanceProvider>().Balance.GetBalance(Currency.Default);

	private int Premium => Get<IBalanceProvider>().Balance.GetBalance(Currency.Premium);

	/// <summary>
	/// A reply that does not start with "ok", such as for a path that is not in the scene, fails
	/// the test at once; the condition never holds, so RunUntil just runs 0.2 s of frames for the
	/// UI to react before the next step.
	/// </summary>
	private void Click(string path)
	{
		Assert.StartsWith("ok", Player.Execute("click " + path));
		Player.RunUntil(() => false, 0.2f);
	}

	/// <summary>
	/// Runs half a second of frames so the window and its item list exist before a test reads the
	/// tree or clicks an item.
	/// </summary>
	private void OpenShop()
	{
		Player.Execute("send UIRoot/HUD/MenuButtons openShopWindow");
		Player.RunUntil(() => false, 0.5f);
	}

	[Fact]
	public void ShopListsTheCatalogAndItsBuyButtonBuysTheSelectedCard()
	{
		User user = StartGame("cards-buy");
		int held = _server.State.CountOf(user, 102), money = user.Money;

		OpenShop();
		string screen = Player.Execute("tree");
		Assert.Contains(Shop + "SwipeListConfig/Page/ItemPrefab0/Title [Transform, UILabel text=\"Lion\"]", screen);
		Assert.Contains(Shop + "SwipeListConfig/Page/ItemPrefab1/Title [Transform, UILabel text=\"Zebra\"]", screen);
		// ItemPrefab1 is the zebra row (card 102), which costs 300 money.
		Click(Shop + "SwipeListConfig/Page/ItemPrefab1");
		Click(Shop + "ButtonBuy");

		Assert.True(Player.RunUntil(() => Get<ICardManager>().GetCard(102).Count == held + 1 && Money == money - 300, 10));
		Assert.Equal(held + 1, _server.State.CountOf(user, 102));
		Assert.Equal(user.Money, Money);
		// The selection label shows the new count, e.g. "3x" when two zebras were held.
		Assert.Contains(Shop + "CardSelection/Count [Transform, UILabel text=\"" + (held + 1) + "x\"]", Player.Execute("tree"));
	}

	/// <summary>
	/// From level 5 on, presses of 0.3 s are gathered into one request: a press on another card
	/// within that time sends the first card's request before the second is counted.
	/// </summary>
	[Fact]
	public void TwoCardsBoughtWithinTheBatchTimeAreEachBoughtOnce()
	{
		User user = _server.State.UserOfDevice("cards-buy");
		// Set before StartGame so the game starts at level 5, where batching applies.
		user.Xp = 500;
		StartGame("cards-buy");
		int lions = _server.State.CountOf(user, 101), zebras = _server.State.CountOf(user, 102), money = user.Money;

		OpenShop();
		// Player.Execute is used without Click's 0.2 s wait, so both presses fall inside one batch
		// time.
		foreach (string item in new[] { "ItemPrefab0", "ItemPrefab1" })
		{
			Player.Execute("click " + Shop + "SwipeListConfig/Page/" + item);
			Player.Execute("click " + Shop + "ButtonBuy");
		}

		// 800 is a lion at 500 plus a zebra at 300.
		Assert.True(Player.RunUntil(() => Money == money - 800, 10));
		Assert.Equal(lions + 1, _server.State.CountOf(user, 101));
		Assert.Equal(zebras + 1, _server.State.CountOf(user, 102));
	}

	[Fact]
	public void ShortBalanceShowsTheBankPopupWithoutAServerCall()
	{
		User user = StartGame("cards-short");
		var cards = Get<ICardManager>();
		int money = user.Money, held = _server.State.CountOf(user, 101);

		// 10000 lions cost more than the balance, so the client stops the purchase itself; the
		// unchanged server count and money show no request reached it.
		Get<IPaymentManager>().ExecuteRequest(new BuyCardRequest(cards.GetCard(101), 10000, Get<CardPaymentService>()));
		Player.RunUntil(() => false, 1);
		Assert.Equal(held, _server.State.CountOf(user, 101));
		Assert.Equal(money, user.Money);

		// The popup's one button leads to the bank.
		Click("PopupManager/StandardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => Navigator.Instance.CurrentWindow is BankWindow, 3));
	}

	[Fact]
	public void CardAboveThePlayersLevelIsRefusedByTheServer()
	{
		User user = StartGame("cards-level");
		// Subscribed before the request so the failure is caught; failed stays null until it
		// arrives.
		PaymentFailMessage<BuyCardResponse> failed = null;
		Get<IMessageBus>().Subscribe<PaymentFailMessage<BuyCardResponse>>(message => failed = message);
		int premium = user.Premium;

		// The panda needs level 5; the new player has level 1 and enough premium for it.
		Get<IPaymentManager>().ExecuteRequest(new BuyCardRequest(Get<ICardManager>().GetCard(103), 1, Get<CardPaymentService>()));

		Assert.True(Player.RunUntil(() => failed != null, 10));
		// The reason comes from the server's response, kept on the request that the message
		// carries as its Sender.
		Assert.Equal(PaymentFailure.Level, ((BuyCardRequest)failed.Sender).Response.ErrorReason);
		Assert.Equal(0, _server.State.CountOf(user, 103));
		Assert.Equal(premium, user.Premium);
		Assert.Equal(premium, Premium);
	}

	[Fact]
	public void SoldCardPaysItsValueAndAReleasedAnimalGivesXp()
	{
		User user = StartGame("cards-sell");
		int held = _server.State.CountOf(user, 102), money = user.Money, xp = user.Xp;
		OpenShop();
		// Selects the zebra; a sold zebra pays 150.
		Click(Shop + "SwipeListConfig/Page/ItemPrefab1");

		Click(Shop + "ButtonSell");
		Click("PopupManager/SellCardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => Get<ICardManager>().GetCard(102).Count == held - 1 && Money == money + 150, 10));
		Assert.Equal(held - 1, _server.State.CountOf(user, 102));

		// With the sell toggle off an animal is released instead.
		Click(Shop + "ButtonSell");
		((SellCardNotification)PopupManager.Instance.CurrentPopup).SellToggle.value = false;
		Click("PopupManager/SellCardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => _server.State.CountOf(user, 102) == held - 2, 10));
		// Releasing gives 10 XP and no money, so the money stays at the earlier sale's total.
		Assert.Equal(xp + 10, user.Xp);
		Assert.Equal(money + 150, user.Money);
	}

	[Fact]
	public void UnlockButtonUnlocksACardAboveThePlayersLevelThenBuyConfirmsItsPremiumPrice()
	{
		User user = StartGame("cards-unlock");
		ICard panda = Get<ICardManager>().GetCard(103);
		// The price is taken from the client's own calculation, so the expected premium drop
		// matches what the unlock charges.
		int price = Get<ICardManager>().CalcUnlockPriceForCard(panda).Price, premium = user.Premium;
		OpenShop();
		Click(Shop + "SwipeListConfig/Page/ItemPrefab2");
		// The panda needs level 5 and the new player is level 1, so the shop offers unlock instead
		// of buy.
		Assert.Contains(Shop + "ButtonUnlock [", Player.Execute("tree"));

		Click(Shop + "ButtonUnlock");

		Assert.True(Player.RunUntil(() => panda.ManuallyUnlocked && Premium == premium - price, 10));
		Assert.Contains(103, user.UnlockedCards);
		Assert.Equal(user.Premium, Premium);

		// An unlocked premium card is bought after the amount popup.
		Click(Shop + "ButtonBuy");
		Click("PopupManager/BuyCardNotification/ButtonContainer/Button0");
		// One panda costs 20 premium on top of the unlock price.
		Assert.True(Player.RunUntil(() => panda.Count == 1 && Premium == premium - price - 20, 10));
		Assert.Equal(1, _server.State.CountOf(user, 103));
	}

	[Fact]
	public void BankExchangesPremiumForMoneyAfterTheConfirmation()
	{
		User user = StartGame("cards-bank");
		int money = user.Money, premium = user.Premium;
		Player.Execute("send UIRoot/HUD/MenuButtons openBankWindow");
		Player.RunUntil(() => false, 0.5f);

		// Two presses raise the exchange to 200 money, shown on the label, for 2 premium.
		Click("Navigator/BankWindow/IncreaseButton");
		Click("Navigator/BankWindow/IncreaseButton");
		Assert.Contains("Navigator/BankWindow/ExchangeLabel [Transform, UILabel text=\"200\"]", Player.Execute("tree"));
		Click("Navigator/BankWindow/ExchangeButton");
		// Nothing is paid before the confirmation popup's button.
		Assert.Equal(premium, user.Premium);
		Click("PopupManager/StandardNotification/ButtonContainer/Button0");

		Assert.True(Player.RunUntil(() => Money == money + 200 && Premium == premium - 2, 10));
		Assert.Equal(money + 200, user.Money);
		Assert.Equal(premium - 2, user.Premium);
	}

	[Fact]
	public void GiftShopSendsTheSelectedCardToTheFriendAndThePlayerPays()
	{
		// From level 5 on, the shop gathers the presses of 0.3 s into one request: the gift shop's.
		User user = _server.State.UserOfDevice("cards-gift");
		user.Xp = 500;
		User friend = _server.State.Users.First(each => each.DeviceId == "friend");
		// The friend invites the player by username; the player accepts with the id from the
		// newest type-100 notification, so the friend appears in the friends window.
		_server.Invoke("Friends", "createInviteByUsername", friend, user.Username);
		_server.Invoke("Friends", "acceptInvite", user, (int)user.Notifications.Last(n => (int)n["Type"] == 100)["Params"]["id"]);
		StartGame("cards-gift");
		int given = _server.State.CountOf(friend, 101), held = _server.State.CountOf(user, 101), money = user.Money;

		// The gift shop opens from the HUD of a visit of the friend's park (the friend's row in the friends window).
		Player.Execute("send UIRoot/HUD/MenuButtons OpenFriendsWindow");
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("FriendsGrid/Friend0 "), 10));
		Player.Execute("click Navigator/FriendsWindow/FriendsGrid/Friend0");
		Player.Execute("send Navigator/FriendsWindow OnVisitFriend");
		// Waits until the switch to the friend's park has ended, since the gift shop button
		// belongs to the visit HUD.
		Assert.True(Player.RunUntil(() => !Get<IInstanceManager>().IsOwn && !Get<IInstanceManager>().Switching, 20));
		Click("UIRoot/HUD/FriendVisitUi/GiftshopButton");
		Player.RunUntil(() => false, 0.5f);
		Assert.Contains("Navigator/GiftShopWindow/SwipeListConfig/Page/ItemPrefab0/Title [Transform, UILabel text=\"Lion\"]", Player.Execute("tree"));

		Click("Navigator/GiftShopWindow/SwipeListConfig/Page/ItemPrefab0");
		Click("Navigator/GiftShopWindow/ButtonBuy");

		Assert.True(Player.RunUntil(() => _server.State.CountOf(friend, 101) == given + 1 && Money == money - 500, 10));
		// The lion goes to the friend only; the player pays 500 and keeps the own count.
		Assert.Equal(held, _server.State.CountOf(user, 101));
		// Gives the confirmation label time to show before the tree is read.
		Player.RunUntil(() => false, 0.5f);
		Assert.Contains("[Transform, UILabel text=\"" + friend.Username + " gets 1x Lion from you.\"]", Player.Execute("tree"));
	}

	[Fact]
	public void PremiumPurchaseEndsUnpaidWithItsFailurePopup()
	{
		User user = StartGame("cards-premium");
		int premium = user.Premium;
		Player.Execute("send UIRoot/HUD/MenuButtons OpenPayment");
		Player.RunUntil(() => false, 0.5f);
		// The second entry (#1) is the 300-diamond pack; the purchase below uses the first.
		Assert.Contains("ContentGrid/PaymentEntryPrefab(Clone)#1/Upperlabel [Transform, UILabel text=\"300 diamonds\"]", Player.Execute("tree"));

		Assert.StartsWith("ok", Player.Execute("send PaymentGUI(Clone)/ContentGrid/PaymentEntryPrefab(Clone) OnPurchase"));
		Player.RunUntil(() => false, 1);

		Assert.IsType<StandardNotification>(PopupManager.Instance.CurrentPopup);
		Assert.Equal(premium, user.Premium);
		Assert.Equal(premium, Premium);
	}
}

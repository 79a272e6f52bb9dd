using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GameServerStub;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level-up rewards, sales, bargain, mini events, news, the first-payment offer and the voting
/// contest, through the started game and the server stand-in.
/// </summary>
public class EventTests : JobTest
{
	[Fact]
	public void LevelUpShowsTheGrantedRewardsThenTheTreasureTeaserAndThePreviewShowsTheNextLevel()
	{
		// A device that has not seen the treasure teaser yet.
		PlayerPrefs.DeleteKey("zoom_treasure_chest_popup");
		var user = _server.State.UserOfDevice("events-level");
		user.Xp = _server.State.LevelXp[2] - 10;
		StartGame("events-level");
		int money = user.Money;
		LevelUpPreviewNotificationData preview = null;
		Get<IMessageBus>().Subscribe<ShowPopupMessage>(message => preview = message.Data as LevelUpPreviewNotificationData ?? preview);

		// Releasing a lion (20 XP) crosses into level 3, the treasure chest's level.
		((CardManager)Get<ICardManager>()).ReleaseCard(Get<ICardManager>().GetCard(101), 1);

		// The end of its open animation sets off the fireworks the reward asks for.
		var levelUp = WaitForPopup<LevelUpNotification>();
		levelUp.GetComponent<UIPlayAnimation>().Play(true);
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("PopupManager/LevelUpNotification/Firework(Clone)"), 2));
		levelUp.Close();
		Assert.Equal(3, Get<IUserLevelProvider>().Level.Level);
		Assert.Equal(money + 300, user.Money);
		Assert.True(Player.RunUntil(() => user.Notifications.Count == 0 && Get<IBalanceProvider>().Balance.GetBalance(Currency.Default) == user.Money, 10));
		WaitForPopup<TreasureTeaserPopup>();

		Get<IRewardManager>().ShowLevelUpPreview();
		WaitForPopup<LevelUpPreviewNotification>();
		Assert.Equal(4, preview.PreviewRewards.NewLevel);
		Assert.Equal(400, preview.PreviewRewards.Rewards.Single().Money);
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void NewsOpensPaymentAndTheAdvertOpensItsShopFilterBothMarkedFetched()
	{
		User user = StartGame("events-news");
		_server.State.Notify(user, 182, new JObject { ["title"] = "Sale", ["body"] = "Gems", ["background"] = "", ["card_id"] = "", ["payment_url"] = "Payment" });
		_server.State.Notify(user, 183, new JObject
		{
			["title"] = "Zebras", ["body"] = "", ["advert_background"] = "images/advert/zebra.png", ["advert_button"] = "images/advert/zebra_button.png",
			["advert_linktarget"] = "ShopWindow/1/1", ["advert_bgcolor"] = "#ffcc00",
		});
		Get<UserService>().GetNotifications();

		var news = WaitForPopup<NewsPopup>();
		Assert.Equal(2, user.Notifications.Count);
		news.OnOkay();
		Assert.True(Player.RunUntil(() => user.Notifications.Count == 1 && PaymentController.Instance.PaymentWindow != null && PaymentController.Instance.PaymentWindow.activeSelf, 10));
		PaymentController.Instance.Close();

		// Adverts wait 30 seconds before they show.
		WaitForPopup<AdvertPopup>(40).OnOkay();
		Assert.True(Player.RunUntil(() => user.Notifications.Count == 0 && Navigator.Instance.CurrentWindow is ShopWindow, 10));
		Assert.Empty(_server.State.ErrorReports);
	}

	/// <summary>
	/// A news notification without a card shows its popup as well.
	/// </summary>
	[Fact]
	public void NewsWithoutACardShowsItsPopup()
	{
		User user = StartGame("events-news");
		_server.State.Notify(user, 181, new JObject { ["title"] = "Zoo news", ["body"] = "Zebras", ["background"] = "" });
		Get<UserService>().GetNotifications();

		WaitForPopup<NewsPopup>();
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void SaleCountsPremiumSpendingOnTheHudAndPaysTheCashBackAtPayTime()
	{
		var user = _server.State.UserOfDevice("events-sale");
		user.Xp = _server.State.LevelXp[4];
		var sale = (JObject)_server.State.Game["shop_day_event"];
		sale["_end"] = sale["_pay_start"] = State.Now + 30;
		StartGame("events-sale");
		var cards = Get<ICardManager>();
		Assert.True(Player.RunUntil(() => cards.GetShopCards() != null && BlackFridayButton.Instance.BackgroundTransform.gameObject.activeSelf, 15));

		// 20 premium for a panda: the lower tier gives 10 percent back.
		Get<IPaymentManager>().ExecuteRequest(new BuyCardRequest(cards.GetCard(103), 1, Get<CardPaymentService>()));
		Assert.True(Player.RunUntil(() => BlackFridayButton.Instance.CoinsLabel.text == "2", 10));
		Player.Execute("click UIRoot/HUD/BlackFridayButton");
		WaitForPopup<SaleNotification>();

		// The payout's notification comes at pay time: the game's notifications call there follows its sale call.
		WaitForPopup<BlackFridayCreditNotification>(45).OnCickConfirmCashBack();
		Assert.Equal(12, user.Premium);
		Assert.True(Player.RunUntil(() => user.Notifications.Count == 0 && Get<IBalanceProvider>().Balance.GetBalance(Currency.Premium) == 12, 10));
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void BargainShowsTwoMinutesAfterLaunchAndSellsItsCardAtTheFactor()
	{
		User user = StartGame("events-bargain");
		int money = user.Money;
		int held = _server.State.CountOf(user, 102);

		// The game asks for the bargain two minutes after its launch.
		WaitForPopup<BargainNotification>(130).OnBuy();
		Assert.True(BargainButton.Instance.IsEnabled);
		Player.Execute("click PopupManager/BuyCardNotification/ButtonContainer/Button0");

		// A zebra costs 300; the bargain's factor is 0.5.
		Assert.True(Player.RunUntil(() => _server.State.CountOf(user, 102) == held + 1 && Get<IBalanceProvider>().Balance.GetBalance(Currency.Default) == money - 150, 10));
		Assert.Equal(money - 150, user.Money);
		Assert.Equal(held + 1, Get<ICardManager>().GetCard(102).Count);
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void MiniEventDoublesTheAnimalCareXpAndTheFedCounterGoesOnFromTheServers()
	{
		var user = _server.State.UserOfDevice("events-mini");
		user.Objects["animals"][0]["current_food"] = 0.0;
		user.Statistics["animals_fed"] = 4;
		StartGame("events-mini");
		Assert.True(Player.RunUntil(() => Get<MiniEventManager>().CurrentEvents != null, 10));
		Assert.Equal(4, Get<IStatistics>().GetStat("animals_fed"));
		Assert.True(Get<MiniEventManager>().GetEvent("enclosure_set_animal_xp_factor", 1).IsActive());
		int xp = user.Xp;

		var zebra = Get<IInstanceManager>().Own.EntityManager.GetEntities()
			.Where(each => each.HasModule<AnimalDataProvider>()).Select(each => each.GetModule<AnimalDataProvider>()).Single();
		zebra.HandleNeed(AnimalDataProvider.NEED_FOOD, -1);

		// Sent with the lazy batch; the fed counter counts the animals the server reports.
		Assert.True(Player.RunUntil(() => Get<IStatistics>().GetStat("animals_fed") == 5, 15));
		Assert.Equal(5, user.Statistics["animals_fed"]);
		// 0.1 XP a food point for the zebra's 100 points, doubled by the event for its enclosure's type.
		Assert.Equal(xp + 20, user.Xp);
		Assert.True(Player.RunUntil(() => Get<IUserLevelProvider>().Level.Xp == user.Xp, 5));
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void FirstPaymentOfferOpensThePaymentWindowAndTheUnpaidPurchaseEndsInTheErrorPopup()
	{
		User user = StartGame("events-first-payment");
		var widget = FirstPremiumWidget.Instance;
		Assert.True(Player.RunUntil(() => widget.StartPackage.gameObject.activeSelf && widget.Rabbit.gameObject.activeSelf, 15));
		Assert.Equal(0, PlayerPrefs.GetInt("MFZMobile_firstPaymentDone"));

		Player.Execute("send UIRoot/HUD/FirstPremiumWidget onClickRabbit");
		WaitForPopup<FirstPremiumPopup>().OnOkay();
		Assert.True(PaymentController.Instance.PaymentWindow.activeSelf);
		PaymentController.Instance.Close();

		Player.Execute("send UIRoot/HUD/FirstPremiumWidget OnClickStarterGift");
		WaitForPopup<BonusActionNotification>().OnClick();
		Assert.False(widget.StartPackage.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("MFZMobile_firstPaymentDone"));
		Assert.True(PaymentController.Instance.PaymentWindow.activeSelf);

		// The billing stand-in answers unpaid: the error popup, no premium, and the offer comes back.
		int premium = user.Premium;
		PaymentController.Instance.Purchase("premium_pack_small");
		Assert.Equal(Loca.Get("purchase_fail_unknown"), WaitForPopup<StandardNotification>().GetData().Content);
		Assert.Equal(premium, user.Premium);
		Assert.True(widget.gameObject.activeSelf);
		Assert.True(Player.RunUntil(() => widget.StartPackage.gameObject.activeSelf, 15));
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void VotingTeasesTheRoundVotesUploadsTheOwnScreenshotAndRewardsThePlacesAtTheRoundEnd()
	{
		// A device that has not seen this round yet.
		PlayerPrefs.DeleteKey("ZooM_Voting_last_restart");
		PlayerPrefs.DeleteKey("ZooM_Voting_last_own_voting_image");
		var user = _server.State.UserOfDevice("events-voting");
		user.Xp = _server.State.LevelXp[6];
		StartGame("events-voting");
		var voting = Get<VotingManager>();
		Assert.True(Player.RunUntil(() => voting.VotingEnabled && voting.GetNextRestart > 0, 15));
		User friend = _server.State.UserById(2);

		voting.OpenTeaserPopup();
		var teaser = WaitForPopup<VotingTeaserPopup>();
		Assert.Equal(Loca.Get("label_premium_amount").Replace("%%amount%%", "50"), teaser.GetData().Content);
		teaser.OnVote();
		var rating = WaitForPopup<ScreenshotRatingPopup>();
		Assert.Equal(friend.Id, ((ScreenshotRatingData)rating.GetData()).UserData.UserId);
		rating.Vote3();
		Assert.True(Player.RunUntil(() => (int)friend.Screenshots[0]["votes"] == 7, 10));
		rating.Close();

		voting.OpenTeaserPopup();
		WaitForPopup<VotingTeaserPopup>().OnNewScreenshot();
		ScreenshotOverlay.Instance.TakeScreenshot();
		WaitForPopup<VotingSharePopup>().Share();
		Assert.Equal(user.Id, ((ScreenshotRatingData)WaitForPopup<ScreenshotRatingPopup>().GetData()).UserData.UserId);
		Assert.Single(user.Screenshots);
		Assert.True(voting.HasImage);

		// The round ends with the friend's screenshot first (7 votes) and the player's second (3).
		_server.Invoke("voting", "voteScreenshot", friend, user.Id, 3);
		_server.State.Game["voting"]["_end"] = State.Now;
		int premium = user.Premium;
		voting.GetOwnScreenshot();
		Get<UserService>().GetNotifications();
		WaitForPopup<StandardNotification>();
		Assert.Equal(premium + 30, user.Premium);
		Assert.Empty(user.Screenshots);
		Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => user.Notifications.Count == 0 && Get<IBalanceProvider>().Balance.GetBalance(Currency.Premium) == user.Premium, 10));
		Assert.Empty(_server.State.ErrorReports);
	}

	/// <summary>Runs frames until a popup of the type is shown; popups shown before it are closed.</summary>
	private static T WaitForPopup<T>(float seconds = 15) where T : class
	{
		Assert.True(Player.RunUntil(Shows<T>, seconds), "no " + typeof(T).Name);
		return (T)PopupManager.Instance.CurrentPopup;
	}
}

using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User;
using GameServerStub;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Season jobs through the started game and the server stand-in: the season event (HUD button,
/// buy popup, reward choice), the calendar doors and the level challenge.
/// </summary>
public class SeasonTests : JobTest
{
	/// <summary>
	/// The HUD button opens the buy popup while event cards are left to buy (five a
	/// day); each brings event currency. Then the button opens the event's popup, whose reward
	/// choice exchanges the currency for a reward card.
	/// </summary>
	[Fact]
	public void BoughtEventCardsBringCurrencyThatBuysAReward()
	{
		User user = StartGame("season-event");
		var manager = Get<SeasonEventManager>();
		var cards = Get<ICardManager>();
		Assert.True(Player.RunUntil(() => manager.GetEvent != null, 5));
		int money = user.Money;
		for (int i = 1; i <= 5; i++)
		{
			Player.Execute("click UIRoot/HUD/SeasonEventButton");
			Assert.True(Player.RunUntil(() => Shows<SeasonBuyEventPopup>(), 5));
			Player.Execute("send PopupManager/SeasonBuyEventPopup OnClick");
			Assert.True(Player.RunUntil(() => manager.GetEvent.Progress == 10 * i, 5));
		}
		Assert.Equal(5, _server.State.CountOf(user, 302));
		Assert.Equal(money - 5 * 30, user.Money);
		Assert.Equal(user.Money, Get<IBalanceProvider>().Balance.GetBalance(Currency.Default));

		Player.Execute("click UIRoot/HUD/SeasonEventButton");
		Assert.True(Player.RunUntil(() => Shows<SeasonEventPopup2>(), 5));
		Player.Execute("send PopupManager/SeasonEventPopup2 OnRedeemReward");
		Assert.True(Player.RunUntil(() => Shows<SeasonEventChooseRewardPopup>() && Player.Execute("tree").Contains("SeasonEventChooseRewardPopup/ContentParent/RewardPrefab(Clone)"), 5));
		int oaks = cards.GetCard(301).Count;
		Player.Execute("send PopupManager/SeasonEventChooseRewardPopup/ContentParent/RewardPrefab(Clone) OnClick");
		Player.Execute("send PopupManager/SeasonEventChooseRewardPopup OnRedeemReward");
		Assert.True(Player.RunUntil(() => manager.GetEvent.Progress == 30, 5));
		Assert.Equal(oaks + 1, _server.State.CountOf(user, 301));
		Assert.Equal(oaks + 1, cards.GetCard(301).Count);
	}

	/// <summary>
	/// Today's door opens for free and gives its card; a missed day's door asks for its
	/// premium price first; a door of a later day stays shut.
	/// </summary>
	[Fact]
	public void CalendarDoorsOpenFreeOrForTheirPrice()
	{
		User user = StartGame("season-calendar");
		var manager = Get<SeasonEventManager>();
		Assert.True(Player.RunUntil(() => manager.CurrentCalendar != null, 5));
		Player.Execute("send UIRoot/HUD/SeasonEventButton OnClickCalendar");
		Assert.True(Player.RunUntil(() => Shows<CalendarEventPopup>() && Player.Execute("tree").Contains("DoorsBase/door2 "), 5));
		int oaks = _server.State.CountOf(user, 301), money = user.Money, premium = user.Premium;

		Player.Execute("send PopupManager/CalendarEventPopup/DoorsBase/door1 OnClick");
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("CalendarEventPopup/RewardPopup "), 5));
		Assert.Equal(oaks + 1, _server.State.CountOf(user, 301));
		Player.Execute("send PopupManager/CalendarEventPopup CloseRewardPopup");

		Player.Execute("send PopupManager/CalendarEventPopup/DoorsBase/door3 OnClick");
		Player.Execute("send PopupManager/CalendarEventPopup/DoorsBase/door2 OnClick");
		Assert.Contains("CalendarEventPopup/ConfirmPopup ", Player.Execute("tree"));
		Player.Execute("send PopupManager/CalendarEventPopup OnOpenConfirmed");
		Assert.True(Player.RunUntil(() => Get<IBalanceProvider>().Balance.GetBalance(Currency.Premium) == premium - 5, 5));
		Assert.Equal(premium - 5, user.Premium);
		Assert.Equal(money + 500, user.Money);
		Assert.Equal(new[] { "opened", "opened", "closed" }, _server.Invoke("seasonalEvents", "getCalendarEvents", user)[0]["Entries"].Select(e => (string)e["Status"]));
	}

	/// <summary>
	/// A calendar whose doors all fit in one row still binds every door and opens without an error.
	/// </summary>
	[Fact]
	public void CalendarOfOneRowOpensItsDoors()
	{
		User seeded = _server.State.UserOfDevice("season-calendar");
		((JArray)_server.Invoke("seasonalEvents", "getCalendarEvents", seeded)[0]["Entries"]).RemoveAt(2);
		User user = StartGame("season-calendar");
		var manager = Get<SeasonEventManager>();
		Assert.True(Player.RunUntil(() => manager.CurrentCalendar != null, 5));
		Player.Execute("send UIRoot/HUD/SeasonEventButton OnClickCalendar");
		Assert.True(Player.RunUntil(() => Shows<CalendarEventPopup>() && Player.Execute("tree").Contains("DoorsBase/door2 "), 5));
		int oaks = _server.State.CountOf(user, 301);

		Player.Execute("send PopupManager/CalendarEventPopup/DoorsBase/door1 OnClick");
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("CalendarEventPopup/RewardPopup "), 5));
		Assert.Equal(oaks + 1, _server.State.CountOf(user, 301));
		Assert.Empty(_server.State.ErrorReports);
	}

	/// <summary>
	/// A player who has reached the challenge's level is asked for it at the start (once the game
	/// constants have arrived), and its button shows.
	/// </summary>
	[Fact]
	public void LevelChallengeIsAskedForAtTheStart()
	{
		_server.State.UserOfDevice("season-start").Xp = _server.State.LevelXp[6];
		StartGame("season-start");
		Assert.True(Player.RunUntil(() => Get<LevelChallengeManager>().CurrentLevelChallenge != null, 5));
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("LevelChallengeButton/ButtonGameObject"), 5));
	}

	/// <summary>
	/// A level-up from level_challenge_min_level on brings the challenge (popup, HUD
	/// button); reaching its target level grants its rewards and shows the success popup.
	/// </summary>
	[Fact]
	public void LevelChallengeStartsAtALevelUpAndPaysOutAtItsTarget()
	{
		_server.State.UserOfDevice("season-challenge").Xp = _server.State.LevelXp[5] - 1;
		User user = StartGame("season-challenge");
		var manager = Get<LevelChallengeManager>();
		var users = Get<IUserLevelProvider>();

		users.GrantedXp(JsonConvert.DeserializeObject<ReceivedXp>(_server.State.GrantXp(user, 1).ToString()));
		Assert.True(Player.RunUntil(() => manager.CurrentLevelChallenge != null, 5));
		Assert.Equal(8, manager.CurrentLevelChallenge.TargetLevel);
		Assert.True(Player.RunUntil(() => Shows<LevelChallengePopup>(), 5));
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("LevelChallengeButton/ButtonGameObject"), 5));
		Player.Execute("send PopupManager/LevelChallengePopup OnClose");

		int premium = user.Premium, pandas = _server.State.CountOf(user, 103);
		users.GrantedXp(JsonConvert.DeserializeObject<ReceivedXp>(_server.State.GrantXp(user, _server.State.LevelXp[7] - user.Xp).ToString()));
		Assert.True(Player.RunUntil(() => Shows<LevelChallengeSuccessPopup>(), 10));
		Assert.Equal(pandas + 1, _server.State.CountOf(user, 103));
		Assert.True(Player.RunUntil(() => Get<ICardManager>().GetCard(103).Count == pandas + 1
			&& Get<IBalanceProvider>().Balance.GetBalance(Currency.Premium) == user.Premium, 5));
		Assert.True(user.Premium >= premium + 10);
	}
}

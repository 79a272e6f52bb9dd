using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Alvario.Modules.Core;
using Alvario.Modules.CrossPromotion;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using GameServerStub;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Account, error dialog and restart, debug panel, pause and the small outside links, through the
/// started game and the server stand-in.
/// </summary>
public class AccountTests : JobTest
{
	/// <summary>
	/// The first error test asserts this is false while the error dialog is showing, and uses its
	/// return to true as the sign that the game has reloaded.
	/// </summary>
	private bool ParkLoaded()
	{
		return ServiceLocator.Instance != null && Get<IInstanceManager>().IsInitialized;
	}

	/// <summary>
	/// The game's user and its loaded park are the given player's.
	/// </summary>
	private bool PlayingAs(User user)
	{
		// The id is checked both on the user manager and on the loaded park, so a switched account
		// counts only once its park has loaded as well.
		return ParkLoaded() && Get<IUserManager>().User != null && Get<IUserManager>().User.Id == user.Id
			&& Get<IInstanceManager>().Own.ParkManager.ParkData.user_id == user.Id;
	}

	/// <summary>
	/// Answers the method once with the error, then as before.
	/// </summary>
	private void FailOnce(string source, string method, int code, string message)
	{
		// Shared by the handler below across calls. Every call after the first answers with the
		// user's balance object, whichever method is registered.
		bool failed = false;
		_server.Register(source, method, c =>
		{
			if (failed)
			{
				return _server.State.Balance(c.Me);
			}
			// The flag is set before throwing, so only this one call ends in the error.
			failed = true;
			throw new RpcException(code, message);
		});
	}

	/// <summary>
	/// The codes pick the dialog: 500 ends in ErrorNotification and 28001 in
	/// MaintenanceNotification. Either way the server's message text appears in it.
	/// </summary>
	[Theory]
	[InlineData(500, "ErrorNotification")]
	[InlineData(28001, "MaintenanceNotification")]
	public void ServerErrorEndsInTheDialogAndClosingItRestartsTheGame(int code, string dialog)
	{
		StartGame("error-" + code);
		FailOnce("user", "getBalance", code, "server says no");

		Get<UserService>().GetBalance();

		// "tree" returns the scene hierarchy as text. RunUntil runs frames until the condition
		// holds or the given limit runs out.
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("PopupManager/" + dialog), 10));
		Assert.Contains("server says no", Player.Execute("tree"));
		// The park is already unloaded before the dialog is closed.
		Assert.False(ParkLoaded());

		Player.Execute("send PopupManager/" + dialog + " OnClose");

		Assert.True(Player.RunUntil(ParkLoaded, 30));
		// A condition that never holds just runs frames for the whole limit, so a dialog that
		// reappears late still fails the next assert.
		Player.RunUntil(() => false, 2);
		Assert.DoesNotContain(dialog, Player.Execute("tree"));
		// An error answered by the server is not added to ErrorReports; only the client exception
		// in the next test is.
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void RestartClosesTheOpenWindowAndOpensNoneBeforeTheLogin()
	{
		// The veteran's first trade slot cools down: its row counts down every second.
		StartGame("veteran");
		Player.Execute("send UIRoot/HUD/MenuButtons OpenTradeWindow");
		Player.Execute("send Navigator/TradeWindow ShowTradeSlotSelection");
		// Waiting for the cooldown row makes sure the trade window is open when the error arrives.
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("Slot0/Cooldown "), 5));
		FailOnce("user", "getBalance", 500, "server says no");

		Get<UserService>().GetBalance();
		Assert.True(Player.RunUntil(() => Shows<GalsaNia.Quatatia.Modules.Error.ErrorNotification>(), 10));
		// The error dialog leaves no window open.
		Assert.Null(Navigator.Instance.CurrentWindow);
		// Nor does a window open before the restart (the friends window would ask the torn-down services).
		Player.Execute("send UIRoot/HUD/MenuButtons OpenFriendsWindow");
		Player.RunUntil(() => false, 2);
		Assert.Null(Navigator.Instance.CurrentWindow);
		Player.Execute("send PopupManager/ErrorNotification OnClose");

		// After the restart the same menu button opens a window again.
		Assert.True(Player.RunUntil(ParkLoaded, 30));
		Player.Execute("send UIRoot/HUD/MenuButtons OpenFriendsWindow");
		Assert.NotNull(Navigator.Instance.CurrentWindow);
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void ExceptionIsReportedToTheServerAndEndsInTheErrorDialog()
	{
		StartGame("error-exception");
		// A null result from getLevelInfo makes the client's RefreshLevel throw.
		_server.Register("user", "getLevelInfo", c => null);

		Get<IUserManager>().RefreshLevel();

		Assert.True(Player.RunUntil(() => _server.State.ErrorReports.Count > 0 && Player.Execute("tree").Contains("PopupManager/ErrorNotification"), 10));
		// Each entry keeps the client's report under "report", with the exception message and the
		// last request.
		var report = _server.State.ErrorReports[0]["report"];
		Assert.StartsWith("NullReferenceException", (string)report["Message"]);
		Assert.Contains("getLevelInfo", (string)report["LastRequest"]);
	}

	/// <summary>
	/// Opens the settings window from the menu and runs its commands (type PATH TEXT, send PATH METHOD).
	/// </summary>
	private void InSettings(params string[] commands)
	{
		Player.Execute("send UIRoot/HUD/MenuButtons OpenSettingsWindow");
		Player.Frame();
		foreach (string command in commands)
		{
			// "@" stands for the settings window's path, and every command must answer with text
			// starting "ok".
			Assert.StartsWith("ok", Player.Execute(command.Replace("@", "Navigator/SettingsWindow")));
		}
	}

	[Fact]
	public void AccountLoginSwitchesUserAndBackAndTheNameChanges()
	{
		User own = StartGame("account-own");
		// The other player's login and password are set directly on the server's user, so the
		// settings login can name them.
		User other = _server.State.UserOfDevice("account-other");
		other.Login = "other";
		other.Password = "pw";

		InSettings("type @/LoginInput mine", "type @/PasswordInput secret", "send @ OnSetAccount");
		// OnSetAccount stores the typed login and password on the playing user on the server.
		Assert.True(Player.RunUntil(() => own.Login == "mine" && own.Password == "secret", 5));

		// The restarted game polls the other user's notifications as the first start did.
		_server.State.Notify(other, 182, new JObject { ["title"] = "Sale", ["body"] = "Gems", ["background"] = "", ["card_id"] = "", ["payment_url"] = "" });
		InSettings("type @/LoginInput other", "type @/PasswordInput pw", "send @ OnLogin");
		// The park unloads at once after OnLogin, because logging in restarts the game.
		Assert.False(ParkLoaded());
		Assert.True(Player.RunUntil(() => PlayingAs(other), 30));
		Assert.True(Player.RunUntil(() => Shows<NewsPopup>(), 15));
		PopupManager.Instance.CloseCurrentPopup();

		InSettings("send @ OnSwitchToOriginalAccount");
		Assert.True(Player.RunUntil(() => PlayingAs(own), 30));

		InSettings("type @/NameInput Renamed", "send @ OnChangeName");
		// The rename must reach both the server's user and the client's user.
		Assert.True(Player.RunUntil(() => own.Username == "Renamed" && Get<IUserManager>().User.Username == "Renamed", 5));

		// A rename the server fails with an error leaves the name unvalidated.
		FailOnce("user", "changeUserName", 500, "server says no");
		InSettings("type @/NameInput Again", "send @ OnChangeName");
		Assert.True(Player.RunUntil(() => Shows<GalsaNia.Quatatia.Modules.Error.ErrorNotification>(), 10));
		var settings = Get<GalsaNia.Quatatia.Modules.Settings.ISettingsManager>().Settings;
		// After a failed rename, neither UsernameValidated nor FriendFeatureEnabled is set.
		Assert.False(settings.UsernameValidated || settings.FriendFeatureEnabled);
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void AdminOpensTheDebugPanelWithRequestsAndTheirAnswers()
	{
		StartGame("admin");
		Assert.True(Bootstrap.DebugAccess);
		Assert.DoesNotContain("DebugPanel/Background", Player.Execute("tree"));

		Player.Execute("click GUI/DebugPanel");
		Player.Frame();
		string tree = Player.Execute("tree");
		Assert.Contains("UIRoot/DebugPanel/Background", tree);
		// The panel lists requests as JSON, and the getLevelInfo request sent at start is among
		// them.
		Assert.Contains("\"method\":\"getLevelInfo\"", tree);

		Player.Execute("click UIRoot/DebugPanel/RequestGrid/EntryPrefab(Clone)");
		Player.Frame();
		// Clicking an entry fills the DetailTable lines with that request's answer.
		Assert.Contains("\"result\"", string.Join("", Player.Execute("tree").Split('\n').Where(line => line.Contains("DetailTable"))));
	}

	/// <summary>
	/// The dev config (debug/console) shows the game's log on the screen; nothing is sent before
	/// the admin panel names a server.
	/// </summary>
	[Fact]
	public void DebugConsoleOfTheDevConfigShowsTheLog()
	{
		// The scene is built without StartGame, so no login happens.
		GameHost.Scene.Build();
		Player.Frame();
		GalsaNia.Core.Utils.Logger.Log("console line");
		Player.Frame();

		Assert.Contains("GUI label: console line", Player.Execute("tree"));
		// LastLogin is still null, which shows that no session was opened.
		Assert.Null(_server.State.LastLogin);
	}

	[Fact]
	public void PauseSchedulesTheRemindersAndResumeWelcomesThePlayerBack()
	{
		User user = StartGame("pause");
		var seen = new List<string>();
		IMessageBus bus = Get<IMessageBus>();
		bus.Subscribe<GamePausedMessage>(m => seen.Add("paused"));
		bus.Subscribe<GameResumedMessage>(m => seen.Add("resumed"));
		// Seconds are turned into whole days (86400 s each), so a reminder one day ahead is
		// recorded as "LoginReminder1 1".
		bus.Subscribe<PushNotificationMessage>(m => seen.Add(m.Action + " " + m.Type + " " + m.Seconds / 86400));
		bus.Subscribe<ShowPopupMessage>(m => seen.Add("popup " + (m.Data as StandardNotificationData)?.Title));

		Player.Execute("pause");
		Assert.Equal(0f, Time.timeScale);
		Player.Execute("resume");

		Assert.Equal(1f, Time.timeScale);
		// Pausing schedules the eight reminders; resuming shows the welcome popup, then cancels
		// and clears all push notifications.
		Assert.Equal(new[]
		{
			"paused", "Add LoginReminder1 1", "Add LoginReminder2 2", "Add LoginReminder3 3", "Add LoginReminder5 5",
			"Add LoginReminder7 7", "Add LoginReminder10 10", "Add LoginReminder14 14", "Add LoginReminder60 60",
			"popup Welcome back!", "resumed", "Cancel All 0", "Clear All 0"
		}, seen);
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("Good to see you again, " + user.Username + "."), 5));
		Assert.Empty(_server.State.ErrorReports);
	}

	/// <summary>
	/// Closes the popups before the one of the given type, which must come within a few frames.
	/// </summary>
	private bool ShowsPopup(string type)
	{
		// Popups are matched by type name, so types this file doesn't reference can be named as
		// strings.
		return Player.RunUntil(() => Shows(popup => popup.GetType().Name == type), 5);
	}

	[Fact]
	public void FacebookLikeAndShareEndAtTheSignInWhichGivesNoToken()
	{
		User user = StartGame("facebook");
		var social = new List<string>();
		_server.Register("social", "likeFacebookPage", c => { social.Add("like"); return true; });
		_server.Register("social", "uploadFacebookScreenshot", c => { social.Add("upload"); return null; });
		// LevelXp[4] is the XP at which level 5 starts, as LevelInfo reads table[level - 1]. For
		// example, with a table value of 500 and user.Xp of 120, the grant is 380.
		int toLevel5 = _server.State.LevelXp[4] - user.Xp;
		// The server's ReceivedXp answer is turned into the client type and published as if it had
		// been received, which leads to the like popup.
		var xp = JsonConvert.DeserializeObject<ReceivedXp>(_server.State.GrantXp(user, toLevel5).ToString());

		Get<IMessageBus>().Publish(new XpReceivedMessage(this, xp));
		Assert.True(ShowsPopup("FacebookLikePopup"));
		Player.Execute("send PopupManager/FacebookLikePopup OnOkay");

		var miniTasks = Get<IMiniTaskManager>();
		// Task 56's action opens the screenshot overlay.
		miniTasks.DoTaskAction(miniTasks.UserTasks.First(each => each.TaskId == 56).Id);
		Assert.Contains("UIRoot/ScreenshotOverlay/Background", Player.Execute("tree"));
		Player.Execute("send UIRoot/ScreenshotOverlay TakeScreenshot");
		Assert.True(ShowsPopup("FacebookSharePopup"));
		Assert.Contains("50", Player.Execute("tree").Split('\n').First(line => line.Contains("FacebookSharePopup/RewardLabel")));
		Player.Execute("type PopupManager/FacebookSharePopup/InputTextLabel My zoo");
		Player.Execute("send PopupManager/FacebookSharePopup Share");
		Player.RunUntil(() => false, 1);

		Assert.Null(PopupManager.Instance.CurrentPopup);
		// Neither social method was called, and no "disable like" preference was stored.
		Assert.Empty(social);
		Assert.False(PlayerPrefs.HasKey("ZooM_DisableFBLike"));
		Assert.Empty(_server.State.ErrorReports);
	}

	[Fact]
	public void InfoPopupOpensTheLocalisedLinks()
	{
		StartGame("info");
		var opened = new List<string>();
		// Each opened link is logged as "OpenURL: " followed by the address, and Substring(9)
		// strips that 9-character prefix.
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (text.StartsWith("OpenURL: "))
			{
				opened.Add(text.Substring(9));
			}
		};
		Player.Execute("send UIRoot/HUD/MenuButtons OpenSettingsWindow");
		Player.Frame();
		Player.Execute("send Navigator/SettingsWindow OnInfo");
		Player.Execute("send Navigator/SettingsWindow OnCloseClicked");
		Assert.True(ShowsPopup("InfoPopupNotification"));

		foreach (string link in new[] { "OnAGBClick", "OnPrivacyClick", "OnImprintClick", "OnSupport" })
		{
			Player.Execute("send PopupManager/InfoPopupNotification " + link);
		}

		// The four buttons open the localised url_terms, url_privacy, url_imprint and url_support
		// texts, in that order.
		Assert.Equal(new[] { "url_terms", "url_privacy", "url_imprint", "url_support" }.Select(key => (string)_server.State.Loca[key]), opened);
	}

	[Fact]
	public void CrossPromotionShowsTheListsOfThisMachineAndCloses()
	{
		StartGame("crosspromo");

		Player.Execute("send UIRoot/HUD/ScrollButtons/9999_CrossPromoButton OnOpen");
		// Opening the promotion hides UIRoot/Camera.
		Assert.DoesNotContain("UIRoot/Camera", Player.Execute("tree"));
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("text=\"Keep fish and coral.\"") && Player.Execute("tree").Contains("text=\"Grow a farm of your own.\""), 5));
		Assert.DoesNotContain("text=\"This game.\"", Player.Execute("tree"));

		CrossPromotionPopUp popUp = ModuleManager.GetModule<CrossPromotionModule>().PopUp;
		// The second menu entry shows exactly one container. The regex also accepts "#n" suffixes
		// that the tree adds to duplicate names.
		popUp._MenuButtonPressed(popUp.MenuList[1]);
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("text=\"Discover our other games!\"")
			&& Player.Execute("tree").Split('\n').Count(line => Regex.IsMatch(line, @"PromoMenu/GridGO/ContainerPrefab\(Clone\)(#\d+)? ")) == 1, 5));

		popUp._CloseButtonPressed();
		Player.Frame();
		// Closing the promotion brings back the camera and removes the popup.
		Assert.Contains("UIRoot/Camera", Player.Execute("tree"));
		Assert.DoesNotContain("CrossPromotionPopUp", Player.Execute("tree"));
		Assert.Empty(_server.State.ErrorReports);
	}
}

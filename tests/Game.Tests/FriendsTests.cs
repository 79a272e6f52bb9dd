using System.Collections.Generic;
using System.Linq;
using Galsania.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;
using GameHost;
using GameServerStub;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Friend jobs through the started game and the server stand-in; the server's second user
/// ("friend") plays the friend.
/// </summary>
public class FriendsTests : JobTest
{
	private bool _terminated;

	/// <summary>Starts the game and notes a fatal error (the game's restart) that a job may cause.</summary>
	private User Start(string deviceId)
	{
		User me = StartGame(deviceId);
		Get<IMessageBus>().Subscribe<TerminateGameMessage>(m => _terminated = true);
		return me;
	}

	private User Friend => _server.State.Users.First(u => u.Login == "friend");

	private List<string> Popups()
	{
		var contents = new List<string>();
		// The texts of the popups the friend jobs ask for (not of others the game may show meanwhile).
		Get<IMessageBus>().Subscribe<ShowPopupMessage>(m =>
		{
			if (m.Sender is IFriendsManager || m.Sender is FriendIgnoreListView)
			{
				contents.Add(m.Data.Content);
			}
		});
		return contents;
	}

	private List<IFriend> Friends()
	{
		List<IFriend> friends = null;
		Get<IMessageBus>().Subscribe<FriendsChangedMessage>(m => friends = m.Friends.ToList());
		// A refresh within two seconds of the last one is dropped, so it is asked again until one answers.
		Assert.True(Player.RunUntil(() =>
		{
			Get<IFriendsManager>().RefreshFriends();
			return friends != null;
		}, 10));
		return friends;
	}

	/// <summary>Clicks a button of the popup on screen (after fetching the backend notifications the friend caused).</summary>
	private void ClickPopupButton(string popup, int button)
	{
		((BackendNotificationManager)Get<IBackendNotificationManager>()).RefreshNotifications();
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup != null && PopupManager.Instance.CurrentPopup.GetType().Name == popup, 10));
		Player.Execute("click PopupManager/" + popup + "/ButtonContainer/Button" + button);
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup == null, 5));
	}

	/// <summary>Opens the friends window from the menu, as the player does.</summary>
	private static FriendsWindow OpenWindow()
	{
		Player.Execute("send UIRoot/HUD/MenuButtons OpenFriendsWindow");
		Player.Frame();
		return (FriendsWindow)Navigator.Instance.CurrentWindow;
	}

	[Fact]
	public void InviteByNameIsValidatedFirst()
	{
		User me = Start("friends-invite");
		var popups = Popups();
		var friends = Get<IFriendsManager>();

		// The window's invite popup: its input names the player to invite.
		OpenWindow();
		Player.Execute("send Navigator/FriendsWindow OnInvite");
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup is FriendInviteNotification, 5));
		Player.Execute("type PopupManager/FriendInviteNotification/InputLabel " + Friend.Username);
		Player.Execute("send PopupManager/FriendInviteNotification OnInviteClicked");
		Assert.True(Player.RunUntil(() => popups.Count == 2, 10));
		friends.ValidateInvite(Friend.Username);
		friends.ValidateInvite("nobody by that name");
		friends.ValidateInvite(me.Username);
		Assert.True(Player.RunUntil(() => popups.Count == 5, 10));

		Assert.Equal(new[] { null, "Your invitation to " + Friend.Username + " was sent.", Friend.Username + " is already your friend.", "There is no player of that name.", "You cannot invite this player." },
			popups);
		Assert.Contains(Friend.Notifications, n => (int)n["Type"] == 100 && (string)n["Params"]["username"] == me.Username);
		Assert.False(_terminated);
	}

	[Fact]
	public void InviteOfTheFriendIsAcceptedThenRemovedAndAnotherDeclined()
	{
		User me = Start("friends-accept");
		_server.Invoke("Friends", "createInviteByUsername", Friend, me.Username);

		ClickPopupButton("StandardBackendNotification", 0);
		FriendsWindow window = OpenWindow();
		IFriend friend = Friends().Single();
		Assert.Equal(Friend.Id, friend.UserId);
		Assert.Equal("Accepted", (string)_server.Invoke("Friends", "validateInvite", Friend, me.Username)["State"]);

		// The friend's row in the window opens the details, where the note is kept.
		Player.Execute("click Navigator/FriendsWindow/FriendsGrid/Friend0");
		Assert.Same(friend, window.Details.Friend);
		Player.Execute("type Navigator/FriendsWindow/Details/Note feeds the lions");
		Player.Execute("send Navigator/FriendsWindow/Details OnSaveNote");
		Assert.True(Player.RunUntil(() => (string)_server.Invoke("Friends", "getFriends", me, 10, 0)["data"][0]["Note"] == "feeds the lions", 10));
		Assert.Equal("feeds the lions", Friends().Single().Note);

		bool removed = false;
		Get<IMessageBus>().Subscribe<FriendRemovedMessage>(m => removed = true);
		Player.Execute("click Navigator/FriendsWindow/FriendsGrid/Friend0");
		Player.Execute("send Navigator/FriendsWindow OnRemoveFriend");
		Assert.True(Player.RunUntil(() => removed, 10));
		Assert.Empty(Friends());

		_server.Invoke("Friends", "createInviteByUsername", Friend, me.Username);
		ClickPopupButton("StandardBackendNotification", 1);
		Assert.Equal("New", (string)_server.Invoke("Friends", "validateInvite", Friend, me.Username)["State"]);
		Assert.Contains(Friend.Notifications, n => (int)n["Type"] == 102);
		Assert.False(_terminated);
	}

	[Fact]
	public void MailIsSentToAFriendAndReadFromTheInbox()
	{
		User me = Start("friends-mail");
		var bus = Get<IMessageBus>();
		var friends = Get<IFriendsManager>();
		var results = new List<CreateMessageResult>();
		bus.Subscribe<FriendMessageCreatedMessage>(m => results.Add(m.Result));
		List<IFriendMessage> inbox = null;
		bus.Subscribe<FriendMessagesChangedMessage>(m => inbox = m.MessageBox == MessageBoxType.Inbox ? m.Messages.ToList() : inbox);
		IFriendMessage read = null;
		bus.Subscribe<FriendMessageReceivedMessage>(m => read = m.Message);
		var unread = new List<int>();
		bus.Subscribe<FriendMessagesCountedMessage>(m => unread.Add(m.Count));

		// The window's form sends the mail.
		FriendsWindow window = OpenWindow();
		foreach (var (to, text) in new[] { (Friend.Username, "Nice lions!"), ("nobody by that name", "?") })
		{
			Player.Execute("type Navigator/FriendsWindow/Recipient " + to);
			Player.Execute("type Navigator/FriendsWindow/Subject Hello");
			Player.Execute("type Navigator/FriendsWindow/Content " + text);
			Player.Execute("send Navigator/FriendsWindow OnSendMessage");
		}
		Assert.True(Player.RunUntil(() => results.Count == 2, 10));
		Assert.Equal(new[] { CreateMessageResult.SUCCESS, CreateMessageResult.ERROR_UNKNOWN_RECIPIENT }, results);
		Assert.Equal("Nice lions!", (string)_server.Invoke("Friends", "getMessages", Friend, 10, 0)["Data"][0]["Data"]);

		_server.Invoke("Friends", "createMessage", Friend, me.Username, "Re: Hello", "Thanks, come by!");
		friends.GetInboxMessages();
		Assert.True(Player.RunUntil(() => inbox != null && unread.LastOrDefault() == 1, 10));
		// The inbox's row of the mail; a click on it shows its text.
		var row = window.MessagesGrid.GetComponentsInChildren<FriendMessageViewModel>().Single();
		Assert.Same(inbox.Single(), row.FriendMessage);
		Assert.Equal(Friend.Username, row.Name.text);
		Assert.Equal("Re: Hello", row.Subject.text);
		Assert.Equal("message", row.Icon.spriteName);

		Player.Execute("click Navigator/FriendsWindow/MessagesGrid/Message0");
		Assert.True(Player.RunUntil(() => read != null, 10));
		Assert.Equal("Thanks, come by!", window.MessageText.text);
		friends.RefreshUnreadMessages();
		Assert.True(Player.RunUntil(() => unread.Last() == 0, 10));
		Assert.False(_terminated);
	}

	[Fact]
	public void BlockedUserCannotBeInvitedUntilUnblocked()
	{
		User me = Start("friends-block");
		var popups = Popups();
		FriendIgnoreListView view = OpenWindow().IgnoreList;
		IgnoredUserViewModel[] Rows() => view.IgnoredUsersTable.GetComponentsInChildren<IgnoredUserViewModel>();

		Player.Execute("type Navigator/FriendsWindow/IgnoreList/BlockInput " + Friend.Username);
		Player.Execute("send Navigator/FriendsWindow/IgnoreList OnBlockUser");
		ClickPopupButton("StandardNotification", 0);
		Assert.True(Player.RunUntil(() => Rows().Length == 1, 10));
		Assert.Equal(Friend.Username, Rows()[0].Name.text);
		Get<IFriendsManager>().ValidateInvite(Friend.Username);
		Assert.True(Player.RunUntil(() => popups.Count == 2, 10));
		PopupManager.Instance.CloseCurrentPopup();
		Player.Frame();

		// A click on the blocked user's row asks to unblock him.
		Player.Execute("click Navigator/FriendsWindow/IgnoreList/IgnoredUsersTable/IgnoredUserPrefab(Clone)");
		ClickPopupButton("StandardNotification", 0);
		Assert.True(Player.RunUntil(() => Rows().Length == 0, 10));

		Assert.Equal("You cannot invite this player.", popups[1]);
		Assert.Equal("1 / 1", view.PagerLabel.text);
		Assert.Equal("New", (string)_server.Invoke("Friends", "validateInvite", me, Friend.Username)["State"]);
		Assert.False(_terminated);
	}

	[Fact]
	public void VisitOfTheFriendsParkCountsTenJobsIntoAStar()
	{
		User me = Start("friends-visit");
		_server.Invoke("Friends", "createInviteByUsername", Friend, me.Username);
		_server.Invoke("Friends", "acceptInvite", me, (int)me.Notifications.Last(n => (int)n["Type"] == 100)["Params"]["id"]);
		var parks = Get<IInstanceManager>();
		int xp = me.Xp;
		OpenWindow();
		IFriend friend = Friends().Single();

		Player.Execute("click Navigator/FriendsWindow/FriendsGrid/Friend0");
		Player.Execute("send Navigator/FriendsWindow OnVisitFriend");
		Assert.True(Player.RunUntil(() => !parks.IsOwn && !parks.Switching, 20));
		Assert.Equal(Friend.Id, parks.Current.ParkManager.ParkData.user_id);
		IFriendsUiSubject visit = Get<IFriendsManager>().GetVisitingFriend();
		// A tap on a lion of the friend does its next job (clean, feed, occupy), each once a visit.
		List<JObject> objects = Friend.Objects["animals"].Concat(Friend.Objects["decorations"]).ToList();
		Tap(objects[0], 4);
		Assert.Equal(3, visit.JobsDone);
		// Two more lions and a plant (watering) make ten; the tenth is reported at once and the
		// server's count comes back into the visit.
		Tap(objects[1], 3);
		Tap(objects[2], 3);
		Tap(objects[3], 1);
		Assert.True(Player.RunUntil(() => friend.JobsDone == 10 && friend.JobsOpen == 0, 10));
		Assert.Equal(1, Friend.Statistics.GetValueOrDefault("friend_stars"));
		// The star offers three cards; the card clicked turns up the first offered, which joins the library.
		((BackendNotificationManager)Get<IBackendNotificationManager>()).RefreshNotifications();
		Assert.True(Player.RunUntil(() => Shows<FriendCardSelectNotification>(), 10));
		Player.Execute("click PopupManager/FriendCardSelectNotification/ThirdCard");
		Assert.True(Player.RunUntil(() => _server.State.CountOf(me, 103) == 1 && Get<ICardManager>().GetCard(103).Count > 0, 10));
		// The popup, closed, no longer covers the park.
		Player.Execute("click PopupManager/FriendCardSelectNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup == null, 5));
		Tap(objects[4], 1);
		Assert.Equal(11, visit.JobsDone);
		Player.Execute("send UIRoot/HUD/FriendVisitUi OnGoBack");
		Assert.True(Player.RunUntil(() => parks.IsOwn && Navigator.Instance.CurrentWindow is FriendsWindow, 10));

		Assert.True(me.Xp > xp);
		Assert.Equal(me.Xp, Get<IUserLevelProvider>().Level.Xp);
		Assert.Null(Get<IFriendsManager>().GetVisitingFriend());
		Assert.False(_terminated);
	}

	[Fact]
	public void LevelUpOffersACardChoiceWhosePickJoinsTheLibrary()
	{
		_server.State.UserOfDevice("friends-cards").Xp = _server.State.LevelXp[8] - 10;
		User me = Start("friends-cards");

		// Releasing a zebra (10 XP) reaches level 9, whose seed offers three cards to choose from.
		((CardManager)Get<ICardManager>()).ReleaseCard(Get<ICardManager>().GetCard(102), 1);
		Assert.True(Player.RunUntil(() => Shows<FriendGiftNotification>(), 10));
		Player.Execute("click PopupManager/FriendGiftNotification/CardViewConfig/Page/ItemPrefab1");

		Assert.True(Player.RunUntil(() => _server.State.CountOf(me, 103) == 1 && Get<ICardManager>().GetCard(103).Count == 1, 10));
		Assert.DoesNotContain(me.Notifications, n => (int)n["Type"] == 130);
		Assert.False(_terminated);
	}

	/// <summary>Taps the park object's cell, a frame a tap.</summary>
	private static void Tap(JObject parkObject, int times)
	{
		for (int i = 0; i < times; i++)
		{
			Player.Execute("tap " + parkObject["cell_x"] + " " + parkObject["cell_y"]);
			Player.Frame();
		}
	}
}

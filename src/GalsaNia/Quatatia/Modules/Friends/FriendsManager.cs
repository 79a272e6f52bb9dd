/*
 * Connects the friends feature to the backend service, the message bus, the backend notification
 * manager, statistics, cards and the task system. The constructor registers handlers that turn
 * pushed backend notifications into popup configs. InitializeSelf attaches callbacks to the
 * FriendsService request objects, and DeInitializeSelf detaches the ones it lists. Public methods
 * only start service requests; their results come back through the private *_OnComplete and
 * *_OnError callbacks, which publish bus messages or popups. One friend park visit at a time is
 * held in _friendVisit from VisitFriend until FriendLeft, and server job counts are applied to it
 * while it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Friends.Payment;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Actions;
using GalsaNia.Quatatia.Modules.Tasks.Messages;
using GalsaNia.Quatatia.Modules.Tasks.Progress;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using Galsania.Quatatia.Modules.Friends.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Modules.Friends
{
    /// <summary>
    /// Besides the manager interface, it is a task handler for the "friendinvite" and "friendstar"
    /// task types and a simulation listener whose ticks poll the unread message count.
    /// </summary>
    public class FriendsManager : InitializableService, IFriendsManager, ITaskHandler, ISimulationListener
    {
        /// <summary>
        /// Statistic keys that back the two friend task types through InitTaskStats. They are
        /// incremented or refreshed after invites and stars so that tasks built on them advance.
        /// </summary>
        public const string STATISTIC_FRIEND_INVITE = "friend_invites";
        public const string STATISTIC_FRIEND_STARS = "friend_stars";

        /// <summary>
        /// Backend notification type ids. Each is registered with one handler in the constructor,
        /// and that handler builds the popup for the pushed notification.
        /// </summary>
        private const int NOTIFICATION_BE_FRIEND_DELETED = 105;
        private const int NOTIFICATION_BE_FRIEND_HELPED = 104;
        private const int NOTIFICATION_BE_FRIEND_INVITE = 100;
        private const int NOTIFICATION_BE_FRIEND_INVITE_ACCEPTED = 101;
        private const int NOTIFICATION_BE_FRIEND_INVITE_DECLINED = 102;
        private const int NOTIFICATION_BE_FRIEND_NEW_CARD = 103;
        private const int NOTIFICATION_BE_GIFT = 120;
        private const int NOTIFICATION_BE_LEVELUP_CARDSELECT = 130;
        private readonly ICardManager _cards;
        /// <summary>
        /// The park visit in progress, or null when none is active. VisitFriend sets it and
        /// FriendLeft clears it, and UpdateJobsByServer does nothing while it is null.
        /// </summary>
        private FriendParkVisit _friendVisit;
        private readonly IGameConstants _gameConstants;
        private readonly IInstanceManager _instanceManager;
        /// <summary>
        /// Stored by validateInvite_OnComplete just before CreateInviteByUsername, so the success
        /// popup in createInviteByUsername_OnComplete can name the invited player.
        /// </summary>
        private string _inviteUsername;
        private readonly ILocalization _loca;
        private readonly IBackendNotificationManager _notifications;
        private readonly FriendsService _service;
        private readonly IStatistics _statistics;
        /// <summary>
        /// Maps a task type to the statistic that drives it. It is built by InitTaskStats, and
        /// AddTaskStat only adds types that are not already present.
        /// </summary>
        private Dictionary<string, ITaskStat> _taskStats;
        private readonly IUserLevelProvider _userProvider;
        /// <summary>
        /// The real time of the last friends request. Starting at -2 lets the first RefreshFriends
        /// pass the more-than-two-seconds check once the clock is above zero: at time 0.5, 0.5 -
        /// (-2) = 2.5 &gt; 2.
        /// </summary>
        private float refreshFriendsTimer = -2f;

        public FriendsManager(
            FriendsService service, 
            IMessageBus bus,
            IGameConstants gameConstants, 
            ILocalization loca,
            IBackendNotificationManager notifications,
            IInstanceManager instanceManager,
            IUserLevelProvider userLevel,
            ICardManager cards,
            IStatistics statistics,
            ParkSimulator parkSim)
            : base(bus)
        {
            _service = service;
            _gameConstants = gameConstants;
            _loca = loca;
            _notifications = notifications;
            _instanceManager = instanceManager;
            _userProvider = userLevel;
            _cards = cards;
            _statistics = statistics;

            // Registration makes the simulator call AdvanceSimulation each tick, and that call
            // drives the unread-count polling.
            parkSim.RegisterSimulationListener(this);

            // Must run before any CreateTask or AddTaskStat call, because both read _taskStats
            // without a null check.
            InitTaskStats();

            // Handles an incoming friend invite. It refreshes the list, then builds a yes/no popup
            // whose buttons call OnFriendInviteAccept or OnFriendInviteDecline.
            _notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_INVITE, notification =>
            {
                RefreshFriends();
                // The username is passed through ReplaceHtmlChars before it goes into the
                // localized text. Both "username" and "user_level" must be present in Params, or
                // indexing fails.
                string content = _loca.GetString("friends_invite_message", "user", StringUtils.ReplaceHtmlChars(notification.Params["username"].Value<string>()), "user_level", notification.Params["user_level"].Value<string>());
                string title = _loca.GetString("friends_invite_title");
                int id = notification.Id;

                // The data object must be a FriendInviteNotificationData, because both button
                // callbacks cast GetData() to it to read InviteId, which is parsed from the "id"
                // param.
                NotificationConfig inviteNotificationConfig = new NotificationConfig(typeof(StandardBackendNotification), new[]
                {
                    new NotificationButton(_loca.GetString("alert_button_yes"), OnFriendInviteAccept, string.Empty),
                    new NotificationButton(_loca.GetString("alert_button_no"), OnFriendInviteDecline, string.Empty),
                }, new FriendInviteNotificationData { Content = content, Title = title, Id = id, Icon = "icon_hands", InviteId = notification.Params["id"].Value<int>() });

                return inviteNotificationConfig;
            });

            // Another player accepted our invite. The list is refreshed, and closing the popup
            // with OK refreshes the friend-invite statistic through OnFriendInviteAcceptedClosed.
            _notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_INVITE_ACCEPTED, notification =>
            {
                RefreshFriends();

                string content = _loca.GetString("friend_invite_accepted_notification_text", "user", StringUtils.ReplaceHtmlChars(notification.Params["username"].ToString()));
                string title = _loca.GetString("friend_invite_accepted_notification_title");
                int id = notification.Id;

                NotificationConfig inviteAcceptedNotificationConfig = new NotificationConfig(typeof(StandardBackendNotification), new[]
                {
                    new NotificationButton(_loca.GetString("alert_button_ok"), OnFriendInviteAcceptedClosed),
                }, new BackendNotificationData { Content = content, Title = title, Icon = "icon_hands", Id = id });

                return inviteAcceptedNotificationConfig;
            });

            // Another player declined our invite. The list is refreshed and a popup with only an
            // OK button and no callback is shown.
            _notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_INVITE_DECLINED, notification =>
            {
                RefreshFriends();

                string content = _loca.GetString("notification_friend_decline_body", "userName", StringUtils.ReplaceHtmlChars(notification.Params["username"].ToString()));
                string title = _loca.GetString("notification_friend_decline_title");
                int id = notification.Id;

                NotificationConfig inviteDeclinedNotificationConfig = new NotificationConfig(typeof(StandardBackendNotification), new[]
                {
                    new NotificationButton(_loca.GetString("alert_button_ok"))
                }, new BackendNotificationData { Content = content, Title = title, Icon = "freundschaftkündigen", Id = id });

                return inviteDeclinedNotificationConfig;
            });

			// A friend card selection. Values() flattens the children of "cards", and the first
			// three entries are read by index, so fewer than three raises an index error and a
			// non-numeric id makes int.Parse throw.
			_notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_NEW_CARD, notification =>
			{
				JToken[] keys = notification.Params["cards"].Values().ToArray();
			    string content = _loca.GetString("popup_friend_cardselect_text");
				string title = _loca.GetString("popup_friend_cardselect_title");
				int id = notification.Id;

				NotificationConfig starGivenConfig = new NotificationConfig(typeof(FriendCardSelectNotification),new[]
				{
					new NotificationButton(_loca.GetString("popup_friend_cardselect_button_close"))
				}, new FriendCardSelectNotificationData
				{
					Content = content,
					Title = title,
					Id = id,
					SelectedCard = _cards.GetCard(int.Parse(keys[0].ToString())),
					SecondCard = _cards.GetCard(int.Parse(keys[1].ToString())),
					ThirdCard = _cards.GetCard(int.Parse(keys[2].ToString())),
					RawData = notification.Params.ToString(),
                    OnClose = OnStarCardSelectionClosed
				});

				return starGivenConfig;
			});

			// One or more friendships were removed. The names in "users" are joined by
			// ConcatUsernames, and the text switches between a singular and a plural key.
			_notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_DELETED, notification =>
			{
				RefreshFriends();

				JToken[] keys = notification.Params["users"].Values().ToArray();
				List<string> usernames = new List<string>();
				foreach (JToken value in keys)
				{
					usernames.Add(value.ToString());
				}

				string friendsNames = ConcatUsernames(usernames.ToArray());

				string title = _loca.GetString("friend_deleted_notification_title");
				// For example, ["A"] uses the "one" key with user = "A", while ["A","B"] uses the
				// "many" key with users = "A and B", where "and" is localized.
				string content = usernames.Count > 1 ? _loca.GetString("friend_deleted_notification_many", "users", friendsNames) : _loca.GetString("friend_deleted_notification_one", "user", friendsNames);
				int id = notification.Id;

				NotificationConfig config = new NotificationConfig(typeof(StandardBackendNotification), new[]
				{
					new NotificationButton(_loca.GetString("alert_button_ok"))
				}, new BackendNotificationData { Content = content, Title = title, Icon = "freundschaftkündigen", Id = id });

				return config;
			});

			// Friends helped with stars. Each element of "users" carries a "count" and a
			// "username".
			_notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_HELPED, notification =>
			{
				float totalStarsGiven = 0;

				JToken[] keys = notification.Params["users"].ToArray();

				List<string> usernames = new List<string>();

				foreach (JToken value in keys)
				{
					// The counts are summed over all entries, but each name is listed once. Two
					// entries from "A" with count 0.5 each give total 1 and the name list ["A"].
					totalStarsGiven += (float)value["count"];
					string username = value["username"].ToString();
				    if (!usernames.Contains(username))
				    {
				        usernames.Add(username);
				    }
				}

				string friendsNames = ConcatUsernames(usernames.ToArray());

				// The star total is fetched again, and the result arrives in getStars_OnComplete
				// as a StarsChangedMessage.
				RefreshStars();

				string title = _loca.GetString("popup_friend_helped_title");
				// The singular or plural key is chosen by the number of distinct helpers, not by
				// the number of entries. Adding string.Empty turns the float total into text.
				string content = _loca.GetString(usernames.Count > 1 ? "popup_friend_helped_many_helped" : "popup_friend_helped_one_helped", "friends", friendsNames, "stars", totalStarsGiven + string.Empty);
                 

				int id = notification.Id;

				NotificationConfig starGivenConfig = new NotificationConfig(typeof(StandardBackendNotification), new[]
				{
					new NotificationButton(_loca.GetString("alert_button_ok"), OnFriendHelpedClosed)
				}, new BackendNotificationData
				{
					Content = content,
					Title = title,
					Icon = totalStarsGiven == 0.5 ? "halfstar" : "freundschaftsstern01",
					Id = id
				});

				return starGivenConfig;
			});

			// A level-up card choice. Every id in "cards" is resolved, so the list can hold any
			// number of cards. The popup has no buttons and relies on OnClose, which adds the
			// chosen card.
			_notifications.AddNotificationHandler(NOTIFICATION_BE_LEVELUP_CARDSELECT, notification =>
			{
			    JToken[] keys = notification.Params["cards"].Values().ToArray();
				List<ICard> cards = new List<ICard>();
				foreach (JToken key in keys)
				{
                    cards.Add(_cards.GetCard(int.Parse(key.ToString())));
				}

			    string content = _loca.GetString("popup_levelup_cardselect_text");
			    string title = _loca.GetString("popup_levelup_cardselect_title");
			    int id = notification.Id;

			    NotificationConfig config = new NotificationConfig(typeof(FriendGiftNotification), new NotificationButton[0],
                    new FriendGiftNotificationData
			        {
			            Content = content,
			            Title = title,
			            Id = id,
			            Cards = cards,
			            OnClose = OnFriendCardSelectionClosed
			        });

			    return config;
			});

			// Received gifts. The "card" and "user" values are paired by index, so userTokens must
			// have at least as many entries as cardTokens.
			_notifications.AddNotificationHandler(NOTIFICATION_BE_GIFT, notification =>
            {
                JToken[] cardTokens = notification.Params["card"].Values().ToArray();
                JToken[] userTokens = notification.Params["user"].Values().ToArray();

                List<FriendGift> gifts = new List<FriendGift>();
                for (int index = 0; index < cardTokens.Length; index++)
                {
                    // Each gift pairs the resolved card with the giver's name taken from the same
                    // position.
                    gifts.Add( new FriendGift(_cards.GetCard( int.Parse( cardTokens[index].ToString())), userTokens[index].ToString()));
                }

                NotificationConfig config = new NotificationConfig(typeof(FriendGiftReceivedNotification),
                    new[]
                    {
                        new NotificationButton(_loca.GetString("alert_button_ok"))
                    },
                    new FriendGiftReceivedNotificationData
                    {
                        Content = _loca.GetString("friend_gift_recieve_gotten_cards"),
                        Title = _loca.GetString("friend_gift_recieved_notification_title"),
                        ContentTitle = _loca.GetString("friend_gift_recieve_friends_gift"),
                        Id = notification.Id,
                        Gifts = gifts,
                        OnClose = OnFriendGiftReceivedClosed
                    });

                return config;
            });
        }




        /// <summary>
        /// Reports InitPriority.Independent to the base initialization ordering.
        /// </summary>
        public override InitPriority Priority
        {
            get { return InitPriority.Independent; }
        }

        /// <summary>
        /// The first stat registered for a task type wins; later stats with the same TaskType are
        /// ignored without error.
        /// </summary>
        public void AddTaskStat(ITaskStat stat)
        {
            if (!_taskStats.ContainsKey(stat.TaskType))
            {
                _taskStats.Add(stat.TaskType, stat);
            }
        }

        /// <summary>
        /// Runs on every simulation tick and only asks the server for the unread message count. The
        /// answer is published by getUnreadMessageCount_OnComplete.
        /// </summary>
        public void AdvanceSimulation(ParkState state)
        {
            RefreshUnreadMessages();
        }

        /// <summary>
        /// Only the two friend task types get an icon; for any other type IconProvider is left
        /// untouched.
        /// </summary>
        public void CreateImageProvider(ITask iTask, string taskType, string[] param)
        {
            if (taskType == "friendstar")
            {
                iTask.IconProvider = new TaskIconProvider.TaskIconImageProvider("freundschaftsstern01");
            }
            else if (taskType == "friendinvite")
            {
                iTask.IconProvider = new TaskIconProvider.TaskIconImageProvider("icon_hands");
            }
        }

        /// <summary>
        /// Returns null for task types missing from _taskStats. Otherwise it returns a CountingTask
        /// whose progress is read from the mapped statistic, with a trigger that re-evaluates it
        /// whenever that statistic changes on the bus.
        /// </summary>
        public ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target)
        {
            ITask task = null;

            if (_taskStats.ContainsKey(taskType))
            {
                ITaskStat taskStat = _taskStats[taskType];
                task = new CountingTask(target, startCount, startProgress, new StatisticTaskProgress(_statistics, taskStat.StatField));

                task.AddTrigger(new StatisticChangedTrigger(_bus, taskStat.StatField));
            }

            return task;
        }

        /// <summary>
        /// Both friend task types navigate to FriendsWindow; every other type gets null.
        /// </summary>
        public ITaskAction CreateTaskAction(string taskType, string[] param)
        {
            Navigate action = null;
            ITaskAction taskAction = null;

            if (taskType == "friendstar" || taskType == "friendinvite")
            {
                action = new Navigate(this, typeof(FriendsWindow), NavigateAction.Show, WindowMode.RessourcesUsable, null, true);
                taskAction = new NavigateTaskAction(action, _bus);
            }

            return taskAction;
        }

        public void DeleteMessage(int messageId)
        {
            _service.DeleteMessage(messageId);
        }

        public void DeleteMessages(int[] messageIds)
        {
            _service.DeleteMessages(messageIds);
        }

        /// <summary>
        /// The star log request is answered by getFriendJobs_OnComplete, which builds the
        /// day-by-day log.
        /// </summary>
        public void GetFriendStarLogJobs(IFriend f)
        {
            Logger.Log("[Friends] Requesting StarLog data", LogLevel.Debug);
            _service.GetFriendJobs(f.UserId);
        }

        public void GetInboxMessages()
        {
            _service.GetMessages(0, 0);
        }

        public void GetMessage(int messageId)
        {
            _service.GetMessage(messageId);
        }

        public void GetOffsettedInboxMessages(int count, int offset)
        {
            _service.GetMessages(count, offset);
        }

        public void GetOutboxMessages(int count, int offset)
        {
            _service.GetOutboxMessages(count, offset);
        }

        /// <summary>
        /// Returns the active visit, or null when no visit is in progress.
        /// </summary>
        public IFriendsUiSubject GetVisitingFriend()
        {
            return _friendVisit;
        }

        /// <summary>
        /// Callback from the invite input popup. The cast assumes the popup is a
        /// FriendInviteNotification, and the typed text goes on to ValidateInvite.
        /// </summary>
        public void OnInviteClosed(INotification notification)
        {
            var inviteNotification = (FriendInviteNotification) notification;

            ValidateInvite(inviteNotification.InputLabel.text);
        }

        /// <summary>
        /// Shows the invite input popup. Its only button asks the server for suggestions through
        /// OnSuggestFriends, and the answer is shown by getFriendSuggestions_OnComplete.
        /// </summary>
        public void OpenFriendInvite()
        {
            Logger.Log("[Friends] Attempting friend invite", LogLevel.Debug);

            _bus.Publish(new ShowPopupMessage(this, typeof(FriendInviteNotification), new[]
            {
                new NotificationButton(_loca.GetString("friend_invite_suggest_friends"), OnSuggestFriends), 
            }, new StandardNotificationData { Title = _loca.GetString("friend_invite_title") }));
        }

        public void RefreshBuddies()
        {
            _service.GetBuddies();
        }

        /// <summary>
        /// Throttles friend list requests to one per more than two seconds of real time. Calls
        /// inside the window are dropped, not queued: after a request at 10.0, a call at 11.5 (gap
        /// 1.5) is skipped and a call at 12.1 goes through.
        /// </summary>
        public void RefreshFriends()
        {
            bool refreshPossible = Time.realtimeSinceStartup - refreshFriendsTimer > 2;

            if (refreshPossible)
            {
                // The timestamp is updated before the request, so the window counts from when a
                // request starts, whatever its outcome.
                refreshFriendsTimer = Time.realtimeSinceStartup;

                // Requests up to the "max_friend_amount" game constant, truncated to int, starting
                // at offset 0. The result is published by getFriends_OnComplete.
                _service.GetFriends((int) _gameConstants.GetNumber("max_friend_amount"), 0);
            }
        }

        public void RefreshStars()
        {
            _service.GetStars();
        }

        public void RefreshUnreadMessages()
        {
            _service.GetUnreadMessageCount();
        }

        public void RemoveFriend(int id)
        {
            _service.RemoveFriend(id);
        }

        public void SendMessage(string recipient, string subject, string content)
        {
            _service.CreateMessage(recipient, subject, content);
        }

        public void SendMessage(int [] recipients, string subject, string content)
        {
            _service.CreateMultiMessage(recipients, subject, content);
        }

        public void UpdateNote(int id, string note)
        {
            _service.UpdateNote(id, note);
        }

        public void UpdateSimulation()
        {
            // method is called in advancesimulation because of game design reasons
        }
        /// <summary>
        /// A blank or whitespace-only name shows a local error popup without contacting the server.
        /// A null name throws at Trim. Any other name is checked by the server, and the answer
        /// arrives in validateInvite_OnComplete.
        /// </summary>
        public void ValidateInvite(string name)
        {
            if (name.Trim().Length > 0)
            {
                _service.ValidateInvite(name);
            }
            else
            {
                string content = _loca.GetString("friend_invite_view_model_unknown_user");
                string icon = "error";

                NotificationConfig popUp = new NotificationConfig(typeof(StandardNotification), 
                    new[] { new NotificationButton(_loca.GetString("friend_invite_window_go_back")) , },
                    new StandardNotificationData { Title = _loca.GetString("friend_invite_title"), Content = content, Icon = icon}
                );

                _bus.Publish(new ShowPopupMessage(this, popUp));
            }
        }

        /// <summary>
        /// The new visit replaces whatever _friendVisit held. Handlers are attached before Execute
        /// so that events raised during the visit reach OnFriendVisitReturn and OnFriendJobDone;
        /// FriendLeft detaches them again.
        /// </summary>
        public void VisitFriend(IFriend friend)
        {
            FriendParkVisit friendParkVisit = new FriendParkVisit(friend, _bus, _instanceManager);
            _friendVisit = friendParkVisit;
            friendParkVisit.OnReturn += OnFriendVisitReturn;
            friendParkVisit.OnJobDone += OnFriendJobDone;
            friendParkVisit.Execute();
        }


        /// <summary>
        /// Detaches the service callbacks listed below. The bus subscriptions added through
        /// AddSubscribtionForCleanup are not handled here.
        /// </summary>
        protected override void DeInitializeSelf()
        {
            _service.getFriends.OnComplete -= getFriends_OnComplete;
            _service.getFriends.OnError -= getFriends_OnError;
            
            _service.getStars.OnComplete -= getStars_OnComplete;
            _service.getStars.OnError -= getStars_OnError;

            _service.validateInvite.OnComplete -= validateInvite_OnComplete;
            _service.validateInvite.OnError -= validateInvite_OnError;
            _service.createInviteByUsername.OnComplete -= createInviteByUsername_OnComplete;
            _service.createInviteByUsername.OnError -= createInviteByUsername_OnError;
            _service.removeFriend.OnComplete -= removeFriend_OnComplete;
            _service.removeFriend.OnError -= removeFriend_OnError;

            _service.acceptInvite.OnComplete -= acceptInvite_OnComplete;
            _service.acceptInvite.OnError -= acceptInvite_OnError;
            _service.declineInvite.OnComplete -= declineInvite_OnComplete;
            _service.declineInvite.OnError -= declineInvite_OnError;

            _service.getMessages.OnComplete -= getMessages_OnComplete;
            _service.getMessages.OnError -= getMessages_OnError;
            _service.getOutboxMessages.OnComplete -= getOutboxMessages_OnComplete;
            _service.getOutboxMessages.OnError -= getOutboxMessages_OnError;
            _service.createMessage.OnComplete -= createMessage_OnComplete;
            _service.createMessage.OnError -= createMessage_OnError;
            _service.createMultiMessage.OnComplete -= createMultiMessage_OnComplete;
            _service.createMultiMessage.OnError -= createMultiMessage_OnError;    
            _service.deleteMessage.OnComplete -= deleteMessage_OnComplete;
            _service.deleteMessage.OnError -= deleteMessage_OnError;
            _service.deleteMessages.OnComplete -= deleteMessages_OnComplete;
            // deleteMessages errors use the same handler as single deletes, so both show the
            // generic connection error.
            _service.deleteMessages.OnError -= deleteMessage_OnError;
            _service.getMessage.OnComplete -= getMessage_OnComplete;
            _service.getMessage.OnError -= getMessage_OnError;

            _service.updateNote.OnComplete -= updateNote_OnComplete;
            _service.updateNote.OnError -= updateNote_OnError;

            _service.jobDone.OnComplete -= jobDone_OnComplete;
            _service.jobDone.OnError -= jobDone_OnError;

            _service.getFriendJobs.OnComplete -= getFriendJobs_OnComplete;
            _service.getFriendJobs.OnError -= getFriendJobs_OnError;

            _service.getFriendSuggestions.OnComplete -= getFriendSuggestions_OnComplete;
            _service.getFriendSuggestions.OnError -= getFriendSuggestions_OnError;

            _service.getUnreadMessageCount.OnComplete -= getUnreadMessageCount_OnComplete;
            _service.getUnreadMessageCount.OnError -= getUnreadMessageCount_OnError;
        }

        /// <summary>
        /// Attaches service callbacks here rather than in the constructor, so requests started
        /// before initialization have no result handler. IsInitializedSelf is set only after every
        /// registration.
        /// </summary>
        protected override void InitializeSelf()
        {
            _service.getFriends.OnComplete += getFriends_OnComplete;
            _service.getFriends.OnError += getFriends_OnError;

            _service.getBuddies.OnComplete += getBuddies_OnComplete;
            _service.getBuddies.OnError += getBuddies_OnError;

            _service.getStars.OnComplete += getStars_OnComplete;
            _service.getStars.OnError += getStars_OnError;

            _service.validateInvite.OnComplete += validateInvite_OnComplete;
            _service.validateInvite.OnError += validateInvite_OnError;
            _service.createInviteByUsername.OnComplete += createInviteByUsername_OnComplete;
            _service.createInviteByUsername.OnError += createInviteByUsername_OnError;
            _service.removeFriend.OnComplete += removeFriend_OnComplete;
            _service.removeFriend.OnError += removeFriend_OnError;

            _service.acceptInvite.OnComplete += acceptInvite_OnComplete;
            _service.acceptInvite.OnError += acceptInvite_OnError;
            _service.declineInvite.OnComplete += declineInvite_OnComplete;
            _service.declineInvite.OnError += declineInvite_OnError;

            _service.getMessages.OnComplete += getMessages_OnComplete;
            _service.getMessages.OnError += getMessages_OnError;
            _service.getOutboxMessages.OnComplete += getOutboxMessages_OnComplete;
            _service.getOutboxMessages.OnError += getOutboxMessages_OnError;
            _service.createMessage.OnComplete += createMessage_OnComplete;
            _service.createMessage.OnError += createMessage_OnError;
            _service.createMultiMessage.OnComplete += createMultiMessage_OnComplete;
            _service.createMultiMessage.OnError += createMultiMessage_OnError;
            _service.deleteMessage.OnComplete += deleteMessage_OnComplete;
            _service.deleteMessage.OnError += deleteMessage_OnError;
            _service.deleteMessages.OnComplete += deleteMessages_OnComplete;
            _service.deleteMessages.OnError += deleteMessage_OnError;
            _service.getMessage.OnComplete += getMessage_OnComplete;
            _service.getMessage.OnError += getMessage_OnError;

            _service.updateNote.OnComplete += updateNote_OnComplete;
            _service.updateNote.OnError += updateNote_OnError;

            _service.jobDone.OnComplete += jobDone_OnComplete;
            _service.jobDone.OnError += jobDone_OnError;

            _service.getFriendJobs.OnComplete += getFriendJobs_OnComplete;
            _service.getFriendJobs.OnError += getFriendJobs_OnError;

            _service.getFriendSuggestions.OnComplete += getFriendSuggestions_OnComplete;
            _service.getFriendSuggestions.OnError += getFriendSuggestions_OnError;

            _service.getUnreadMessageCount.OnComplete += getUnreadMessageCount_OnComplete;
            _service.getUnreadMessageCount.OnError += getUnreadMessageCount_OnError;

            // Payment results for buying friend job completion. The subscriptions are stored for
            // cleanup by the base class.
            AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<CompleteFriendJobsResponse>>(OnCompleteJobsBought));
            AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<CompleteAllFriendJobsResponse>>(OnCompleteAllJobsBought));

            // These two handlers are registered through the ServiceLocator instance rather than
            // the injected _notifications, and map ids 121 and 122 to the inactivity gift and
            // friend gift handlers.
            var notificationManager = ServiceLocator.Instance.GetService<IBackendNotificationManager>();
            notificationManager.AddNotificationHandler(121, OnInactivityGiftRecived);
            notificationManager.AddNotificationHandler(122, OnGiftRecived);
           
            // Announces this object on the bus as a task handler, so CreateTask, CreateTaskAction
            // and CreateImageProvider are called for its task types.
            _bus.Publish(new RegisterTaskHandlerMessage(this));

            IsInitializedSelf = true;
        }

        /// <summary>
        /// Marks the notification fetched before building the popup. The card id, username and
        /// amount from Params fill the [card], [friend] and [amount] placeholders of the localized
        /// text.
        /// </summary>
        private NotificationConfig OnGiftRecived(VOBackendNotification notification)
        {
            ServiceLocator.Instance.GetService<IBackendNotificationManager>().SetNotificationFetched(notification.Id);

            int id;
            // If parsing fails, TryParse leaves id at 0 and card 0 is looked up. A null card would
            // then fail at card.Translation.
            int.TryParse(notification.Params["cardId"].ToString(), out id);
            ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(id);
            NotificationConfig config = new NotificationConfig(
                typeof(StandardNotification), 
                new[] { new NotificationButton(Loca.Get("alert_button_ok"), null) }, 
                new StandardNotificationData
                {
                    Title = Loca.Get("friends_gift_notification_title"),
                    Content = Loca.Get("friends_gift_notification_text")
                        .Replace("[friend]", notification.Params["username"].ToString())
                        .Replace("[amount]", notification.Params["amount"].ToString())
                        .Replace("[card]", card.Translation),
                    Priority = PopupPriority.PRIORITY_EXTERNAL,
                    Card = card
                });

            return config;
        }

        /// <summary>
        /// Same flow as OnGiftRecived, but reads "giftCard" and "giftAmount" and has no friend name
        /// placeholder.
        /// </summary>
        private NotificationConfig OnInactivityGiftRecived(VOBackendNotification notification)
        {
            ServiceLocator.Instance.GetService<IBackendNotificationManager>().SetNotificationFetched(notification.Id);

            int id;
            int.TryParse(notification.Params["giftCard"].ToString(), out id);
            ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(id);
            NotificationConfig config = new NotificationConfig(
                typeof(StandardNotification), 
                new[] { new NotificationButton(Loca.Get("alert_button_ok"), null) }, 
                new StandardNotificationData
                {
                    Title = Loca.Get("inactivity_gift_notification_title"),
                    Content = Loca
                        .Get("inactivity_gift_notification_text")
                        .Replace("[amount]", notification.Params["giftAmount"].ToString())
                        .Replace("[card]", card.Translation),
                    Priority = PopupPriority.PRIORITY_EXTERNAL,
                    Card = card
                });

            return config;
        }

        /// <summary>
        /// A failed accept shows an error only for the Deleted and Amount reasons; other failures
        /// and successes show nothing here.
        /// </summary>
        private void acceptInvite_OnComplete(AcceptInviteResult response)
        {
            if (!response.Success)
            {
                if (response.Reason == ValidateInviteState.Deleted)
                {
                    ShowError(_loca.GetString("friends_invite_returned_text"));
                }
                else if (response.Reason == ValidateInviteState.Amount)
                {
                    ShowError(_loca.GetString("friends_your_list_full_text"));
                }
            }
        }

        private void acceptInvite_OnError(WebError obj)
        {
            Logger.Log("[Friends]Accept invite failed: " + obj.message, LogLevel.Debug);
        }

        /// <summary>
        /// Joins names as "A, B and C", with "and" localized. Trace for three names: i=0 adds "A, "
        /// because i+1&lt;3; i=1 adds "B" and then " and " because i+2==3; i=2 adds "C". One name
        /// gives "A" alone, and an empty array gives an empty string.
        /// </summary>
        private string ConcatUsernames(string[] usernames)
        {
            string content = string.Empty;

            for (int i = 0; i < usernames.Length; i++)
            {
                content += usernames[i];

                if (i + 2 == usernames.Length)
                {
                    content += " " + _loca.GetString("and") + " ";
                }
                else if (i + 1 < usernames.Length)
                {
                    content += ", ";
                }
            }
            return content;
        }

        /// <summary>
        /// Success shows a confirmation naming _inviteUsername and adds 1 to the friend-invite
        /// statistic, which advances "friendinvite" tasks. Failure shows a connection error whose
        /// button reopens the invite popup. FriendInvitedMessage is published in both cases.
        /// </summary>
        private void createInviteByUsername_OnComplete(bool success)
        {
            if (success)
            {
                NotificationConfig popUp = new NotificationConfig(typeof(StandardNotification), 
                    new[] { new NotificationButton(_loca.GetString("close_window_button"))},
                    new StandardNotificationData 
                    { 
                        Title = _loca.GetString("friend_invite_title"), 
                        Content = _loca.GetString("friend_invite_view_model_friendship_invitation", "player", _inviteUsername),
                        Icon = "icon_hands" 
                    }
                );

                _bus.Publish(new ShowPopupMessage(this, popUp));

                _statistics.IncrementStat(STATISTIC_FRIEND_INVITE, 1f);
            }
            else
            {
                NotificationConfig popUp = new NotificationConfig(typeof(StandardNotification), 
                    new[] { new NotificationButton(_loca.GetString("friend_invite_window_go_back"), OnValidateMessageClosed) },
                    new StandardNotificationData
                    {
                        Title = _loca.GetString("friend_invite_title"), 
                        Content = _loca.GetString("generic_connection_error_action"), 
                        Icon = "error" 
                    }
                );

                _bus.Publish(new ShowPopupMessage(this, popUp));
            }
            _bus.Publish(new FriendInvitedMessage(this));
        }

        private void createInviteByUsername_OnError(WebError obj)
        {
            Logger.Log("[Friends]Create invite by username failed: " + obj.message, LogLevel.Debug);
        }

        private void createMessage_OnComplete(CreateMessageResult response)
        {
            _bus.Publish(new FriendMessageCreatedMessage(this, response));
        }

        /// <summary>
        /// A network error is reported as ERROR_CONNECTION_FAULT in the same message type as a
        /// server answer, so listeners handle both outcomes in one place.
        /// </summary>
        private void createMessage_OnError(WebError error)
        {
            _bus.Publish(new FriendMessageCreatedMessage(this, CreateMessageResult.ERROR_CONNECTION_FAULT));
        }

        private void createMultiMessage_OnComplete(CreateMessageResult response)
        {
            _bus.Publish(new FriendMessageCreatedMessage(this, response));
        }

        private void createMultiMessage_OnError(WebError error)
        {
            _bus.Publish(new FriendMessageCreatedMessage(this, CreateMessageResult.ERROR_CONNECTION_FAULT));
        }

        /// <summary>
        /// A completed decline has no follow-up here; the popup was already closed by its button.
        /// </summary>
        private void declineInvite_OnComplete(bool response)
        {
        }

        private void declineInvite_OnError(WebError obj)
        {
            Logger.Log("[Friends]Decline Invite failed: " + obj.message, LogLevel.Debug);
        }

        /// <summary>
        /// A single deletion fills MessageId, while the batch variant below fills MessageIds
        /// instead.
        /// </summary>
        private void deleteMessage_OnComplete(int messageId)
        {
            _bus.Publish(new FriendMessageDeletedMessage(this)
            {
                MessageId = messageId
            });
        }

        private void deleteMessage_OnError(WebError obj)
        {
            ShowGenericError();
        }

        private void deleteMessages_OnComplete(int[] result)
        {
            _bus.Publish(new FriendMessageDeletedMessage(this)
            {
                MessageIds = result
            });
        }

        /// <summary>
        /// Detaches the visit's event handlers and clears the reference. It does nothing when no
        /// visit is active.
        /// </summary>
        private void FriendLeft()
        {
            if (_friendVisit != null)
            {
                _friendVisit.OnReturn -= OnFriendVisitReturn;
                _friendVisit.OnJobDone -= OnFriendJobDone;
                _friendVisit = null;
            }
        }

        /// <summary>
        /// Publishes the buddy list, with each element cast to Buddy.
        /// </summary>
        private void getBuddies_OnComplete(GetBuddiesResult result)
		{
			_bus.Publish(new BuddiesChangedMessage(this, result.friends.Cast<Buddy>()));
		}

        private void getBuddies_OnError(WebError obj)
        {
            Logger.Log("[Friends]GetBuddies failed: " + obj.message, LogLevel.Error);
        }

        /// <summary>
        /// Builds one star log entry per calendar day, from today back to the oldest remaining
        /// server entry, and fills days without data with zero-job placeholders.
        /// </summary>
        private void getFriendJobs_OnComplete(List<VOFriendStarLogEntry> response)
        {
            Logger.Log("[Friends] Processing StarLog data", LogLevel.Debug);

            var starLogEntries = response;

            List<VOFriendStarLogEntry> sortedLogEntries = new List<VOFriendStarLogEntry>();

            // Local midnight of today. checkDate steps back one day for each pass of the loop.
            DateTime currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            int idx = 0;

            // The loop ends only when every server entry has been matched or discarded as newer,
            // so the oldest entry decides how many days are produced.
            while (starLogEntries.Count != 0)
            {
                DateTime checkDate = currentDate.AddDays(-idx);
                DateTime logDate = currentDate.AddDays(-idx).AddHours(12);
                bool match = false;

                List<VOFriendStarLogEntry> newerEntries = new List<VOFriendStarLogEntry>();

                // Entries are scanned in server order. Scanning stops at the first match, so only
                // entries visited before it can be collected as newer.
                foreach (var entry in starLogEntries)
                {
                    int entryDay;
                    int checkDay;

                    try
                    {
                        // Compares the entry and check days as UTC day-of-year. If conversion
                        // throws, both sides fall back to today's UTC day, so the entry matches
                        // whenever the years agree.
                        entryDay = entry.date.ToUniversalTime().DayOfYear;
                        checkDay = checkDate.ToUniversalTime().DayOfYear;
                    }
                    catch 
                    {
                        entryDay = DateTime.Now.ToUniversalTime().DayOfYear;
                        checkDay = DateTime.Now.ToUniversalTime().DayOfYear;
                    }

                    // A match requires the same day-of-year and the same year of the local dates.
                    // The matched entry's date is rewritten to noon of the check day before it is
                    // added.
                    if (entryDay == checkDay && entry.date.Year == checkDate.Year)
                    {
                        match = true;
                        entry.date = logDate;
                        sortedLogEntries.Add(entry);
                        break;
                    }

                    // Entries that lie after the check day can never match an older day, so they
                    // are collected for removal.
                    if ((entryDay > checkDay && entry.date.Year >= checkDate.Year) || entry.date.Year > checkDate.Year)
                    {
                        newerEntries.Add(entry);
                    }
                }

                if (newerEntries.Count > 0)
                {
                    // Removing the newer entries keeps them from being scanned again on earlier
                    // days.
                    starLogEntries = starLogEntries.Except(newerEntries).ToList();
                }

                // Example with entries for today and for two days ago: pass 0 matches today, pass
                // 1 finds nothing for yesterday and adds a zero placeholder, and pass 2 matches
                // the older entry. The result is [today, yesterday(0), two days ago].
                if (!match)
                {
                    sortedLogEntries.Add(new VOFriendStarLogEntry
                    {
                        date = checkDate,
                        jobs_done = 0,
                        jobs_done_player = false
                    });
                }
                else
                {
                    // Last() is the entry just appended by the match, so this removes exactly the
                    // matched server entry.
                    starLogEntries.Remove(sortedLogEntries.Last());
                }

                idx++;
            }

            _bus.Publish(new FriendStarLogEntriesChangedMessage(this, sortedLogEntries.ToArray()));
        }

        private void getFriendJobs_OnError(WebError error)
        {
            Logger.Log("[Friends]Update friend jobs failed: " + error.message, LogLevel.Error);
        }

        /// <summary>
        /// Passes the friends, the server total and friend_jobs together in one
        /// FriendsChangedMessage.
        /// </summary>
        private void getFriends_OnComplete(GetFriendsResult result)
        {
            _bus.Publish(new FriendsChangedMessage(this, result.data.Cast<IFriend>(), result.total, result.friend_jobs));
        }

        private void getFriends_OnError(WebError obj)
        {
            Logger.Log("[Friends]GetFriends failed: " + obj.message, LogLevel.Error);
        }

        /// <summary>
        /// A non-empty list opens the suggestion popup. An empty list shows an information popup
        /// instead, so the button always gets a visible answer.
        /// </summary>
        private void getFriendSuggestions_OnComplete(GetFriendSuggestionsResult response)
        {
            NotificationConfig popUp;

            if (response.data.Count > 0)
            {
                popUp = new NotificationConfig(typeof(FriendSuggestionsNotification), new[]
				{
					new NotificationButton(_loca.GetString("alert_button_cancel"))
				}, new FriendSuggestionsNotificationData { Title = _loca.GetString("popup_friend_suggestions_title"), FriendSuggestions = response.data });
            }
            else
            {
                popUp = new NotificationConfig(typeof(StandardNotification), new[]
				{
					new NotificationButton(_loca.GetString("alert_button_ok"))
				}, new StandardNotificationData
                {
                    Title = _loca.GetString("popup_no_friend_suggestions_found_title"), 
                    Content = _loca.GetString("popup_no_friend_suggestions_found_content"), 
                    Icon = "error"
                }
                );
            }

            _bus.Publish(new ShowPopupMessage(this, popUp));
        }

        private void getFriendSuggestions_OnError(WebError error)
        {
            Logger.Log("[Friends]Fetching of friend suggestions failed: " + error.message, LogLevel.Error);
        }

        private void getMessage_OnComplete(VOMessage msg)
        {
            _bus.Publish(new FriendMessageReceivedMessage(this, msg));
        }

        private void getMessage_OnError(WebError obj)
        {
        }

        /// <summary>
        /// Each message is tagged as Inbox before publishing, so listeners can tell it from outbox
        /// results. A fresh unread count is then requested.
        /// </summary>
        private void getMessages_OnComplete(GetMessagesResult response)
        {
            foreach (VOMessage message in response.Data)
            {
                message.MessageBox = MessageBoxType.Inbox;
            }

            _bus.Publish(new FriendMessagesChangedMessage(this, response.Data.Cast<IFriendMessage>(), MessageBoxType.Inbox, response.Offset, response.Total));

            RefreshUnreadMessages();
        }

        private void getMessages_OnError(WebError error)
        {
            Logger.Log("[Friends]Get messages failed: " + error.message, LogLevel.Error);
        }

        /// <summary>
        /// Same as the inbox path, but tags messages as Outbox and does not re-query the unread
        /// count.
        /// </summary>
        private void getOutboxMessages_OnComplete(GetOutboxMessagesResult response)
        {
            foreach (VOMessage message in response.Data)
            {
                message.MessageBox = MessageBoxType.Outbox;
            }

            _bus.Publish(new FriendMessagesChangedMessage(this, response.Data.Cast<IFriendMessage>(), MessageBoxType.Outbox, response.Offset, response.Total));
        }

        private void getOutboxMessages_OnError(WebError error)
        {
            Logger.Log("[Friends]Get outbox messages failed: " + error.message, LogLevel.Error);
        }

        private void getStars_OnComplete(float stars)
        {
            _bus.Publish(new StarsChangedMessage(this, stars));
        }

        private void getStars_OnError(WebError obj)
        {
            Logger.Log("[Friends]GetStars failed: " + obj.message, LogLevel.Error);
        }

        private void getUnreadMessageCount_OnComplete(int count)
        {
            _bus.Publish(new FriendMessagesCountedMessage(this, count));
        }

        private void getUnreadMessageCount_OnError(WebError error)
        {
            Logger.Log("[Friends]Count unread messages failed: " + error.message, LogLevel.Error);
        }

        /// <summary>
        /// Builds the initial mapping from task type to statistic. ToDictionary throws if two
        /// entries share a TaskType.
        /// </summary>
        private void InitTaskStats()
        {
            _taskStats = new ITaskStat[]
            {
                new TaskStat("friendinvite", STATISTIC_FRIEND_INVITE),
                new TaskStat("friendstar", STATISTIC_FRIEND_STARS), 
            }.ToDictionary(each => each.TaskType);
        }

        /// <summary>
        /// The server's done and open counts are applied to the active visit first, then the
        /// granted XP is passed to the user level provider.
        /// </summary>
        private void jobDone_OnComplete(JobDoneResult result)
        {
            UpdateJobsByServer(result.JobsDone, result.JobsOpen);

            _userProvider.GrantedXp(result.GrantedXp);
        }

        private void jobDone_OnError(WebError error)
        {
            Logger.Log("[Friends]JobDone failed: " + error.message, LogLevel.Error);
        }

        /// <summary>
        /// Buying completion of all jobs grants XP and shows a popup with the formatted XP amount.
        /// ShowInForeignPark lets it appear during a visit. The friend-stars statistic is then
        /// refreshed.
        /// </summary>
        private void OnCompleteAllJobsBought(PaymentSuccessMessage<CompleteAllFriendJobsResponse> msg)
        {
            _userProvider.GrantedXp(msg.Response.Data.GrantedXp);

            NotificationConfig popup = new NotificationConfig(typeof(StandardNotification), new[]
            {
                new NotificationButton(_loca.GetString("alert_button_ok"))
            }, new StandardNotificationData
            {
                Title = _loca.GetString("popup_all_friend_jobs_completed_title"),
                Content = _loca.GetString("popup_all_friend_jobs_completed_content"),
                AdditionalData = new List<PopupDisplayData>
				{
					new PopupDisplayData
					{
						Value = StringUtils.FormatNumber(msg.Response.Data.GrantedXp.XpGranted) + string.Empty,
						ValueType = PopupDisplayData.ValueTypes.Xp,
						Description = Loca.Get("popup_achievement_granted_xp", "xp", string.Empty)
					},
				},
                Icon = "freundschaftsstern01",
                ShowInForeignPark = true
            });

            _bus.Publish(new ShowPopupMessage(this, popup));
            _statistics.RefreshStat(STATISTIC_FRIEND_STARS);
        }

        /// <summary>
        /// Grants the bought XP, then treats the visit as done=10, open=0. Because 10 reaches the
        /// threshold in UpdateJobsByServer, the star popup and the statistic refresh follow.
        /// </summary>
        private void OnCompleteJobsBought(PaymentSuccessMessage<CompleteFriendJobsResponse> msg)
        {
            _userProvider.GrantedXp(msg.Response.Data.GrantedXp);

            UpdateJobsByServer(10, 0);
        }

        /// <summary>
        /// Adds one copy of the card chosen in the level-up gift popup. Nothing is added if no card
        /// was chosen; a notification of another type would fail at the property access.
        /// </summary>
        private void OnFriendCardSelectionClosed(INotification notification)
        {
            FriendGiftNotification starGivenNotificationConfig = notification as FriendGiftNotification;

            ICard selectedCard = starGivenNotificationConfig.SelectedCard;
            if (selectedCard != null)
            {
                _cards.AddCard(selectedCard, 1);
            }
        }


        /// <summary>
        /// Reloads the card collection after the gift popup closes.
        /// </summary>
        private void OnFriendGiftReceivedClosed(INotification notification)
        {
            _cards.RefreshCards();
        }

        private void OnFriendHelpedClosed(INotification notification)
        {
            _statistics.RefreshStat(STATISTIC_FRIEND_STARS);
        }

        /// <summary>
        /// Reads back the invite id that the invite handler stored in the popup data and sends the
        /// accept; the result arrives in acceptInvite_OnComplete.
        /// </summary>
        private void OnFriendInviteAccept(INotification notification)
        {
            int inviteId = (notification.GetData() as FriendInviteNotificationData).InviteId;

            _service.AcceptInvite(inviteId);
        }

        private void OnFriendInviteAcceptedClosed(INotification notification)
        {
            _statistics.RefreshStat(STATISTIC_FRIEND_INVITE);
        }

        private void OnFriendInviteDecline(INotification notification)
        {
            int inviteId = (notification.GetData() as FriendInviteNotificationData).InviteId;

            _service.DeclineInvite(inviteId);
        }

        /// <summary>
        /// Reports jobs mid-visit only when this visit crosses the threshold of 10. With 9 stored
        /// on the friend and 10 on the subject it sends JobDone; with 10 already stored it does
        /// not.
        /// </summary>
        private void OnFriendJobDone(IFriendsUiSubject subject)
        {
            if (subject.JobsDone >= 10 && subject.Friend.JobsDone < 10)
            {
                _service.JobDone(subject.Friend.UserId, subject.JobsDone);
            }
        }

        /// <summary>
        /// On leaving, any changed non-zero job count is sent before the visit is cleared. If the
        /// reply arrives after FriendLeft, UpdateJobsByServer finds no visit and skips it.
        /// </summary>
        private void OnFriendVisitReturn(IFriendsUiSubject subject)
        {
            if (subject.JobsDone != subject.Friend.JobsDone && subject.JobsDone > 0)
            {
                _service.JobDone(subject.Friend.UserId, subject.JobsDone);
            }

            FriendLeft();
        }

        /// <summary>
        /// Yes-button handler of the star popup. It closes the popup instantly and then leaves the
        /// friend's park through OnReturnToParkClick.
        /// </summary>
        private void OnLeaveZooPopup(INotification not)
        {
            (not as StandardNotification).CloseInstant();

            new WaitForEndOfFrame();

            OnReturnToParkClick(not);
        }

        /// <summary>
        /// Requires an active visit; _friendVisit is dereferenced without a null check.
        /// </summary>
        private void OnReturnToParkClick(INotification not)
        {
            _friendVisit.GoBack();
        }

        /// <summary>
        /// Adds one copy of the card stored as SelectedCard in the popup data when the friend card
        /// popup closes.
        /// </summary>
        private void OnStarCardSelectionClosed(INotification notification)
        {
            FriendCardSelectNotification starGivenNotificationConfig = notification as FriendCardSelectNotification;

            ICard selectedCard = (starGivenNotificationConfig.GetData() as FriendCardSelectNotificationData).SelectedCard;
            _cards.AddCard(selectedCard, 1);
        }

        private void OnSuggestFriends(INotification notification)
        {
            _service.GetFriendSuggestions();
        }

        /// <summary>
        /// Reopens the invite popup so the player can enter another name after an error.
        /// </summary>
        private void OnValidateMessageClosed(INotification notification)
        {
            OpenFriendInvite();
        }

        /// <summary>
        /// Success is announced to listeners; a server-side failure shows the generic connection
        /// error popup.
        /// </summary>
        private void removeFriend_OnComplete(bool success)
        {
			if (success)
			{
				_bus.Publish(new FriendRemovedMessage( this ));
			}
			else
			{
				ShowGenericError();
			}
        }

        private void removeFriend_OnError(WebError obj)
        {
            Logger.Log("[Friends]Remove friend failed: " + obj.message, LogLevel.Error);
        }

        /// <summary>
        /// Published under the ShowPopupMessage type, so subscribers to regular popups also receive
        /// error messages.
        /// </summary>
        private void ShowError(string message)
        {
            _bus.Publish<ShowPopupMessage>(new ShowErrorMessage(this, message, null));
        }

        private void ShowGenericError()
        {
            ShowError (_loca.GetString("generic_connection_error_action"));
        }

        /// <summary>
        /// Offered when a visit reaches 10 jobs. "Yes" leaves the friend's park, and "no" only
        /// closes the popup. ShowInForeignPark lets it show during the visit.
        /// </summary>
        private void ShowStarReceivedPopup(string friendName)
        {
            NotificationConfig popup = new NotificationConfig(typeof(StandardNotification), new[]
            {
                new NotificationButton(_loca.GetString("alert_button_yes"), OnLeaveZooPopup), 
                new NotificationButton(_loca.GetString("alert_button_no")),
            }, new StandardNotificationData 
                { 
                    Title = _loca.GetString("popup_star_received_title"), 
                    Content = _loca.GetString("popup_star_received_content", "user", friendName), 
                    Icon = "halfstar", 
                    ShowInForeignPark = true 
                }
            );

            _bus.Publish(new ShowPopupMessage(this, popup));
        }

        /// <summary>
        /// Applies server job counts to the active visit and ignores them when there is none.
        /// Reaching 10 or more done jobs shows the star popup and refreshes the friend-stars
        /// statistic.
        /// </summary>
        private void UpdateJobsByServer(int jobsDone, int jobsOpen)
        {
            if (_friendVisit == null)
            {
                return;
            }

            _friendVisit.Friend.JobsDone = jobsDone;
            _friendVisit.Friend.JobsOpen = jobsOpen;

            _friendVisit.UpdateJobs(jobsDone);

            if (jobsDone >= 10)
            {
                ShowStarReceivedPopup(_friendVisit.Friend.Name);

                _statistics.RefreshStat(STATISTIC_FRIEND_STARS);
            }
        }

        private void updateNote_OnComplete(UpdateNoteResult response)
        {
            _bus.Publish(new FriendNoteChangedMessage(this));
        }

        private void updateNote_OnError(WebError error)
        {
            Logger.Log("[Friends]Update friend note failed: " + error.message, LogLevel.Error);
        }

        /// <summary>
        /// New and Deleted states go straight on to create the invite and show no popup here,
        /// because content stays null. Every other state shows a message popup. Only the default
        /// case gives the back button a callback, and that callback reopens the invite popup.
        /// </summary>
        private void validateInvite_OnComplete(ValidateInviteResult response)
        {
            string content = null;
            // Default icon for the message popups; the error states below replace it with "error".
            string icon = "freundschaftkündigen";
            bool unkown = false;

            switch (response.State)
            {
                case ValidateInviteState.New:
                case ValidateInviteState.Deleted:
                    _inviteUsername = response.Username;
                    _service.CreateInviteByUsername(response.Username);
                    break;
                case ValidateInviteState.Occupied:
                    content = _loca.GetString("friend_invite_view_model_slot_occupied", "player", response.Username);
                    break;
                case ValidateInviteState.Invite:
                    content = _loca.GetString("friend_invite_view_model_already_in_list", "player", response.Username);
                    icon = "freundschaftkündigen";
                    break;
                case ValidateInviteState.Accepted:
                    content = _loca.GetString("friend_invite_view_model_friendship_list", "player", response.Username);
                    icon = "freundschaftkündigen";
                    break;
                case ValidateInviteState.Amount:
                    content = _loca.GetString("friend_invite_view_model_too_many_friends", "player", response.Username);
                    break;
                case ValidateInviteState.Blocked:
                    content = _loca.GetString("friend_invite_view_model_blocked");
                    break;
                case ValidateInviteState.ConnectionError:
                    content = _loca.GetString("generic_connection_error_action");
                    icon = "error";
                    break;
                case ValidateInviteState.Friendfeature:
                    content = _loca.GetString("friend_invite_friend_feature_disabled");
                    icon = "error";
                    break;
                case ValidateInviteState.User:
                    content = _loca.GetString("friend_invite_view_model_blocked");
                    icon = "error";
                    break;
                default:
                    content = _loca.GetString("friend_invite_view_model_unknown_user");
                    icon = "error";

                    unkown = true;
                    break;
            }

            // Content is null only on the New and Deleted path, where the invite request has
            // already been sent.
            if (content != null)
            {
                NotificationConfig popUp;

                if (unkown)
                {
                    popUp = new NotificationConfig(typeof(StandardNotification),
                        new[] {new NotificationButton(_loca.GetString("friend_invite_window_go_back"), OnValidateMessageClosed),},
                        new StandardNotificationData
                        {
                            Title = _loca.GetString("friend_invite_title"),
                            Content = content,
                            Icon = icon
                        }
                    );
                }
                else
                {
                    popUp = new NotificationConfig(typeof (StandardNotification),
                        new[] {new NotificationButton(_loca.GetString("friend_invite_window_go_back")),},
                        new StandardNotificationData
                        {
                            Title = _loca.GetString("friend_invite_title"),
                            Content = content,
                            Icon = icon
                        }
                    );
                }

                _bus.Publish(new ShowPopupMessage(this, popUp));
            }
        }

        private void validateInvite_OnError(WebError obj)
        {
            Logger.Log("[Friends]Validate Invite failed: " + obj.message, LogLevel.Error);
        }
    }
}

/*
 * Fetches backend notifications through the user service on every simulation tick and level-up,
 * and turns new ones into popup messages on the bus. InitializeSelf hooks the service's completion
 * and error events. Each response is then filtered against IDs already seen, and each notification
 * whose type has a registered handler is converted by that handler into a popup. The popups are
 * published highest priority first. Types in the show-once list bypass the seen-ID filter but
 * yield at most one popup per response. Marking a notification as fetched can carry a callback
 * that runs once when the service confirms that ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class BackendNotificationManager : InitializableService, IBackendNotificationManager
    {
        private UserService _userService;
        /// <summary>
        /// IDs already processed. An ID is added even when no handler exists for its type, so
        /// registering a handler later won't surface it.
        /// </summary>
        private List<int> _knownIDs;
        private List<ShowPopupMessage> messagesToPublish;
        private Dictionary<int, NotificationFetchedHandler> _fetchedHandlers;

        private Dictionary<int, BackendNotificationHandler> _handlers;

        /// <summary>
        /// Delay per notification type, overriding the backend's value; ShowPopupMessage adds it to
        /// the current real time.
        /// </summary>
        private readonly Dictionary<int, int> delays = new Dictionary<int, int>() { 
            {183, 30},
        };

        private readonly List<int> showOnceList = new List<int>()
        {
            183
        };

        public BackendNotificationManager(IMessageBus messageBus, UserService userService) : base(messageBus)
        {
            _bus = messageBus;
            // Both subscriptions are registered with the base service for cleanup.
            AddSubscribtionForCleanup(_bus.Subscribe<SimTickMessage>(OnSimulationTick));
            AddSubscribtionForCleanup(_bus.Subscribe<LevelUp>(OnLevelUp));

            this._userService = userService;
            _knownIDs = new List<int>();
        }
        
        public override InitPriority Priority
        {
            get { return InitPriority.Game; }
        }

        public void RefreshNotifications()
        {
            _userService.GetNotifications();
        }

        public void SetNotificationFetched(int id)
        {
            SetNotificationFetched(id, null);
        }

        public void SetNotificationFetched(int id, Dictionary<string,object> param)
        {
            _userService.SetNotificationFetched(id, param);
        }

        /// <summary>
        /// Adding a second handler for an id that is still pending replaces the earlier one.
        /// </summary>
        public void SetNotificationFetched(int id, Dictionary<string, object> param, NotificationFetchedHandler onFetched)
        {
            // Created lazily on first use; the confirmation handler checks for null before looking
            // up.
            if (this._fetchedHandlers == null)
            {
                this._fetchedHandlers = new Dictionary<int, NotificationFetchedHandler>();
            }

            _userService.SetNotificationFetched(id, param);
            _fetchedHandlers[id] = onFetched;
        }

        /// <summary>
        /// Without these handlers attached, completed fetches and confirmations produce no popups
        /// or callbacks.
        /// </summary>
        protected override void InitializeSelf()
        {
            InitNotificationHandler();
            _userService.getNotifications.OnComplete += getNotifications_OnComplete;
            _userService.getNotifications.OnError += onError;
            _userService.setNotificationFetched.OnComplete += setNotificationFetched_OnComplete;
            _userService.setNotificationFetched.OnError += onError;

            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
            _userService.getNotifications.OnComplete -= getNotifications_OnComplete;
            _userService.getNotifications.OnError -= onError;
            _userService.setNotificationFetched.OnComplete -= setNotificationFetched_OnComplete;
            _userService.setNotificationFetched.OnError -= onError;
        }

        private void OnSimulationTick(SimTickMessage message)
        {
            RefreshNotifications();
        }
        
        private void OnLevelUp(LevelUp levelUp)
        {
            RefreshNotifications();
        }

        private void getNotifications_OnComplete(GetNotificationsResponse result)
        {
            Logger.Log("notifications received");
            // A fresh list per response, so popups from an earlier fetch aren't published again.
            messagesToPublish = new List<ShowPopupMessage>();
                                    
            foreach (var notification in result)
            {
                // Example: a response holds IDs 5 and 6 of type 183 and a known ID 7 of another
                // type. ID 7 is skipped here. ID 5 becomes a popup with Delay 30. ID 6 passes this
                // check but is dropped below, because a type-183 popup is already queued.
                bool alreadyKnown = _knownIDs.Contains(notification.Id) && !showOnceList.Contains(notification.Type);
                if(alreadyKnown)
                    continue;
                
                _knownIDs.Add(notification.Id);

                if (_handlers.Keys.Contains(notification.Type))
                {
                    Logger.Log("notificationtype: " + notification.Type);

                    if(delays.ContainsKey(notification.Type))
                    {
                        notification.Delay = delays[notification.Type];
                    }

                    if(!showOnceList.Contains(notification.Type) || messagesToPublish.All(each => each.TypeId != notification.Type))
                    {
                        // The registered handler builds the popup config from the notification;
                        // assigning Delay through ShowPopupMessage turns it into an absolute
                        // deadline.
                        var _popupMessage = new ShowPopupMessage(this, _handlers[notification.Type](notification))
                        {
                            Delay = notification.Delay,
                            TypeId = notification.Type,
                            Id = notification.Id
                        };
                    
                        messagesToPublish.Add(_popupMessage);
                    }

                    Logger.Log("success");
                }
            }

            // Put Dialoge with higher Priority at the beginning of list
            messagesToPublish.Sort(SortByPriority);

            foreach(ShowPopupMessage popupMessage in messagesToPublish)
            {
                _bus.Publish(popupMessage);
            }
        }

        /// <summary>
        /// Compares b to a so the list sorts in descending priority. List.Sort is not stable, so
        /// popups of equal priority may not keep response order.
        /// </summary>
        private int SortByPriority(ShowPopupMessage a, ShowPopupMessage b)
        {
            return b.Data.Priority.CompareTo(a.Data.Priority);
        }

        private void setNotificationFetched_OnComplete(int result)
        {
            // The result is the confirmed ID; its callback runs once and is removed, and IDs
            // without a callback are ignored.
            if(_fetchedHandlers != null && _fetchedHandlers.ContainsKey(result))
            {
                _fetchedHandlers[result]();
                _fetchedHandlers.Remove(result);
            }
        }
        
        private void onError(WebError error)
        {
            Logger.Log("Error in NotificationManager: " + error.message, LogLevel.ERROR);
        }
        
        private void InitNotificationHandler()
        {     
        }

        public void AddNotificationHandler(int type, BackendNotificationHandler handler)
        {
            if (_handlers == null)
            {
                _handlers = new Dictionary<int, BackendNotificationHandler>();
            }

            // Registering a type again replaces its previous handler.
            _handlers[type] = handler;
        }
    }
}

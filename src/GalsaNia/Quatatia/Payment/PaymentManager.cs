/*
 * Keeps the player's balance and the server's buy option prices, and wires payment requests to
 * them. Initialization asks the user service for the balance and the payment service for the buy
 * options. The service marks itself initialized once both have arrived, in whichever order. Each
 * balance assignment publishes BalanceChanged on the bus. Requests passed to ExecuteRequest get
 * this manager as their balance provider, so a purchase result can replace the balance seen by
 * every listener. Payment-success backend notifications are turned into a popup listing any
 * granted cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Quatatia.Payment.Notifications;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Cards.Messages;
using GalsaNia.Quatatia.Payment.Notifications;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment {
	public class PaymentManager : InitializableService, IBalanceProvider, IPaymentManager {
		public const string FINISH_BUILDING_FEE = "finish_building_fee";
		public const string COMPLETE_FRIEND_JOBS = "complete_friend_jobs";
		public const string COMPLETE_ALL_FRIEND_JOBS = "complete_all_friend_jobs";
		public const string CREATE_GUILD = "create_guild";
		public const string RESET_BREEDING_TASK = "reset_breeding_task";

		public override InitPriority Priority { get { return InitPriority.FOUR; } }

		private UserService _userService;
		private IUserLevelProvider _levelProvider;

		protected IMessageBus _bus;

		/// <summary>
		/// Prices keyed by option identifier. It stays null until the first buy options response
		/// arrives, which is why both lookups check for null.
		/// </summary>
		private Dictionary<string, VOBuyOption> _buyOptions;

		private bool _balanceLoaded = false;
		private int _buyOptionsLoaded = 0;
		/// <summary>
		/// Number of entries that must be counted in _buyOptionsLoaded before initialization can
		/// complete. RefreshBuyOptions sets it to 1.
		/// </summary>
		private int _buyOptionsToLoad = 0;

		/// <summary>
		/// Backend notification type that the constructor registers OnPaymentSuccessful under.
		/// </summary>
		private const int EN_NOTIFICATION_TYPE_PAYMENT_SUCCESSFUL = 170;

		private IBalance _balance;
		private ILocalization _loca;
		public IBalance Balance {
			get {
				return _balance;
			} 
			// Publishing here means every assignment, including the ones in the constructors,
			// notifies BalanceChanged listeners.
			set {
				_balance = value;
				_bus.Publish(new BalanceChanged(this, _balance));
			}
		}

        /// <summary>
        /// Sets only the bus and an empty balance. The services used by InitializeSelf and the
        /// refresh methods remain unset with this constructor.
        /// </summary>
        public PaymentManager(IMessageBus bus) : base(bus)
        {
            _bus = bus;
            this.Balance = new Balance();
        }

		public PaymentManager(
			PaymentService paymentService,
			UserService userService,
			IUserLevelProvider levelProvider,
			IMessageBus bus,
			IBackendNotificationManager notifications,
			ILocalization loca
		) : base(bus) {
			PaymentService = paymentService;
			_userService = userService;
			_levelProvider = levelProvider;
			_bus = bus;
			_loca = loca;
			
			Balance = new Balance();
			notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_PAYMENT_SUCCESSFUL, OnPaymentSuccessful);
		}

		public PaymentService PaymentService { get; private set; }

		/// <summary>
		/// Localization must be initialized first because OnPaymentSuccessful builds its popup
		/// texts through _loca.
		/// </summary>
		protected override IEnumerable<IInitializable> Dependencies { get {
				var dependencies = new List<IInitializable>();
				dependencies.Add(_loca);

				return dependencies;
			} }

		protected override void InitializeSelf () {
			Logger.Log("Init Payment", LogLevel.INFO);


			// The handlers are attached before RefreshBalance runs, so the reply to that first
			// request reaches getBalance_OnComplete.
			_userService.getBalance.OnComplete += getBalance_OnComplete;
			_userService.getBalance.OnError += getBalance_OnError;

			AddSubscribtionForCleanup(_bus.Subscribe<GameResumedMessage>(OnGameResumed));

			RefreshBalance();
			RefreshBuyOptions();
		}

		protected override void DeInitializeSelf () {
			_userService.getBalance.OnComplete -= getBalance_OnComplete;
			_userService.getBalance.OnError -= getBalance_OnError;
		}

		private void OnGameResumed(GameResumedMessage msg) {
			RefreshBalance();
		}

		/// <summary>
		/// Throws if the options have not loaded yet or the identifier is unknown. Call
		/// HasBuyOption first when either case is possible.
		/// </summary>
		public IPrice GetBuyOption(string identifier) {
			if (_buyOptions == null || !_buyOptions.ContainsKey(identifier)) {
				throw new Exception("Unknown BuyOption " + identifier);
			}

			return _buyOptions[identifier];
		}

		public bool HasBuyOption(string identifier) {
			return _buyOptions != null && _buyOptions.ContainsKey(identifier);
		}

		/// <summary>
		/// The request needs the level provider, the balance provider and the bus before Execute
		/// runs. Its client-side validation throws if the first two are missing.
		/// </summary>
		public void ExecuteRequest(Requests.IPaymentRequest request) {
			request.UserLevel = _levelProvider;
			request.Balance = this;
			request.Bus = _bus;
			request.Execute();
		}

		public void RefreshBalance() {
			_userService.GetBalance();
		}

		/// <summary>
		/// Adds the change per currency to the current balance. For example, Default 100 and
		/// Premium 5 with a change of -30 and +2 gives Default 70 and Premium 7. The BalanceChanged
		/// message is published through the setter.
		/// </summary>
		public void UpdateBalance(IBalanceChange change) {
			Balance = new Balance(
				_balance.GetBalance(Currency.Default) + change.GetBalanceChange(Currency.Default),
				_balance.GetBalance(Currency.Premium) + change.GetBalanceChange(Currency.Premium));
		}

		private void RefreshBuyOptions() {
			// One server request is made, but the count is raised per option received. A single
			// option is enough to reach the target, while an empty list leaves the count at 0.
			_buyOptionsToLoad = 1;
			PaymentService.GetBuyOptions(null, getBuyOptions_OnComplete,
				getBuyOptions_OnError
			);
		}

		/// <summary>
		/// Called from both completion handlers. Initialization completes only after the balance
		/// has been received and enough options have been counted.
		/// </summary>
		private void CheckInitComplete() {
			if(!IsInitialized && _balanceLoaded && _buyOptionsLoaded >= _buyOptionsToLoad) {
				IsInitializedSelf = true;
			}
		}

		void getBalance_OnError (GalsaNia.Core.WebServices.WebError error) {
			Logger.Log("[Payment:r]Could not retrieve balance: " + error.message, LogLevel.INFO);
		}
		
		void getBalance_OnComplete (Balance response) {
			Logger.Log("[Payment:r]Balance received: " + response.BalanceDefault + ", " + response.BalancePremium, LogLevel.INFO);
			
			Balance = response;
			_balanceLoaded = true;

			CheckInitComplete();
		}

		private void getBuyOptions_OnError(GalsaNia.Core.WebServices.WebError error) {
		}
		
		private void getBuyOptions_OnComplete(GetBuyOptionsResponse response) {
			ProcessBuyOptions(response);
		}

		/// <summary>
		/// New options are merged into any existing dictionary. An identifier that repeats
		/// overwrites the earlier entry, but each occurrence still raises the loaded count.
		/// </summary>
		private void ProcessBuyOptions(GetBuyOptionsResponse response) {
			if (_buyOptions == null) {
				_buyOptions = new Dictionary<string, VOBuyOption>();
			}
			foreach (Newtonsoft.Json.Linq.JToken option in response) {
				VOBuyOption option2 = VOBuyOption.FromToken(option);
				_buyOptions[option2.Identifier] = option2;
				_buyOptionsLoaded++;
			}
			if (_buyOptionsLoaded >= _buyOptionsToLoad) {
				CheckInitComplete();
			}
		}

		/// <summary>
		/// Reads "cards" from the notification parameters and parses each value as an integer card
		/// id for the card manager. It then asks for the user's cards to be refreshed. The popup
		/// text is built from the "amount" parameter.
		/// </summary>
		private NotificationConfig OnPaymentSuccessful(VOBackendNotification notification) {
			ICardManager cardManager = ServiceLocator.Instance.GetService<ICardManager>();

			var cards = new List<ICard>();

			if (notification.Params["cards"] != null) {
				var addedCards = notification.Params["cards"];
				var addedCardArray = addedCards.Values ().ToArray ();

				foreach(var card in addedCardArray) {
					cards.Add(cardManager.GetCard(int.Parse(card.ToString())));
				}
				
				_bus.Publish(new UserCardsUpdateRequired (this));
			}

			var data = new PaymentSuccessfulNotificationData {
				Cards = cards,
				Title = _loca.GetString("payment_successful_popup_title"),
				Content = _loca.GetString("payment_successful_popup_text", new[] { "premium", notification.Params.Value<int>("amount") + "" }),
				Icon = "icon_diamond",
				CardsTitle = _loca.GetString("payment_successful_popup_label_cards"),
				Id = notification.Id,
				Priority = PopupPriority.PRIORITY_EXTERNAL
			};
			
			return new NotificationConfig(
				typeof(PaymentSuccessfulNotification),
				new[] { new NotificationButton(_loca.GetString("alert_button_ok")) },
				data
			);
		}

		/// <summary>
		/// Compares the total against the balance in the price's currency. For example, price 50
		/// with amount 3 needs a balance of at least 150.
		/// </summary>
		public bool ValidatePrice(IPrice price, int amount = 1) {
			return _balance.GetBalance(price.Currency) >= price.Price * amount;
		}

	}
}

/*
 * Base class for one purchase attempt, parameterized by the service it calls and the response type
 * it expects. PaymentManager.ExecuteRequest injects the level provider, balance provider and bus,
 * then calls Execute. Execute validates the selected price times the amount against the balance.
 * By default it then calls PerformPurchase, while subclasses may show a confirmation popup whose
 * yes button triggers it. The subclass sends the server call and routes the reply to
 * OnPerformPurchaseResult or OnPerformPurchaseFault. These update the shared balance, then publish
 * a success message or run OnFail. OnFail publishes a fail message and then a popup: a bank prompt
 * for insufficient balance, or a generic error otherwise.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Payment.Requests {
	public abstract class BasePaymentRequest<TPaymentService, TResponse> : IPaymentRequest, IPaymentRequest<PaymentResponse> 
	where TResponse : PaymentResponse {
		/// <summary>
		/// Number of units bought. Every price check and displayed price multiplies the unit price
		/// by it.
		/// </summary>
		protected int _amount;
		protected bool _confirmPremiumCurrencyOnly;
		/// <summary>
		/// Alternative prices, set only by the list constructor.
		/// </summary>
		protected IEnumerable<IPrice> _priceOptions;
		/// <summary>
		/// Unit price in use. Null makes ValidatePrice fail with NoPriceSelected.
		/// </summary>
		protected IPrice _selectedPrice;

		public BasePaymentRequest (IPrice price, int amount, TPaymentService paymentService) {
			SelectPrice(price);
			_amount = amount;

			Service = paymentService;
		}

		/// <summary>
		/// Selects the first price of the sequence. An empty sequence makes First throw before
		/// Service is set.
		/// </summary>
		public BasePaymentRequest (IEnumerable<IPrice> prices, TPaymentService paymentService, int amount = 1) { 
			_priceOptions = prices;
			_amount = amount;
			SelectPrice(_priceOptions.First());

			Service = paymentService;
		}

		/// <summary>
		/// Exposes the typed response through the non-generic interface.
		/// </summary>
		PaymentResponse IPaymentRequest<PaymentResponse>.Response { get { return this.Response; } }


		public IBalanceProvider Balance { get; set; }
		public IMessageBus Bus { get; set; }

		/// <summary>
		/// Set when a server reply arrives, whether it reports success or failure. It stays null
		/// after a connection fault.
		/// </summary>
		public TResponse Response { get; private set; }

		public TPaymentService Service { get; private set; }
		public IUserLevelProvider UserLevel { get; set; }

		public void Execute() {
			ValidatePrice();
		}

		protected abstract void PerformPurchase ();

		protected virtual void OnFail(PaymentFailure paymentFailure) {
			OnFail(paymentFailure, null);
		}

		/// <summary>
		/// Starts from a generic title and message, which each failure case may replace. The popup
		/// chosen below depends on whether a balance case built its own popup.
		/// </summary>
		protected virtual void OnFail(PaymentFailure paymentFailure, string detail) {
			var message        = Loca.Get("purchase_fail_unknown");
			var title          = Loca.Get("general_error");
			IPrice exchangePrice = null;
			IPrice price = null;
			NotificationButton.NotificationDelegate notificationCallback = null;
			var buttonLabel = "alert_button_ok";
			ShowPopupMessage showPopupMessage = null;

			switch (paymentFailure) {
				case PaymentFailure.Connection:
					Logger.Log("[Payment:r]Connection failure occured: " + detail, LogLevel.INFO);
					if (detail != null && detail.Length > 0) {
						message = detail;
					}
					break;
				case PaymentFailure.Balance:
				case PaymentFailure.BalancePremium:
					Logger.Log("[Payment:r]Insufficient balance!", LogLevel.INFO);
					// Keys are built from the lowercased currency name. For example,
					// Currency.Default gives "purchase_error_balance_default_title".
					title         = Loca.Get("purchase_error_balance_" + _selectedPrice.Currency.ToString().ToLower() + "_title");
					message = Loca.Get("purchase_error_balance_" + _selectedPrice.Currency.ToString().ToLower() + "_text");
					buttonLabel   = "alert_button_bank";

					// Total cost of the attempt. For example, unit price 20 with amount 3 gives 60
					// in the selected currency.
					exchangePrice = new SimplePrice(
						_selectedPrice.Price * _amount,
						_selectedPrice.Currency
					);

					notificationCallback = OnGotoBank;
					
					// add the user balance as extra informatioin
					price = new VOPrice(0, (int)this.Balance.Balance.GetBalance(_selectedPrice.Currency), _selectedPrice.Currency, 0, 0, string.Empty);

					showPopupMessage = new ShowPopupMessage(this, new NotificationConfig(
						typeof(StandardNotification), 
						new[] { new NotificationButton(Loca.Get(buttonLabel), OnGotoBank) }, 
						new StandardNotificationData {
							Title = title, 
							Content = message, 
							Icon = _selectedPrice.Currency == Currency.Default ? "collectMoney" : "icon_diamond", 
							Price = price, 
							ExchangePrice = exchangePrice,
							ShowInForeignPark = true
						}
					));
					break;
				case PaymentFailure.Level:
					Logger.Log("[Payment:r]Level requirements not met!", LogLevel.INFO);
					message = Loca.Get("purchase_fail_level");
					break;
				default:
					Logger.Log("[Payment:r]Error occured: " + paymentFailure + "! Detail: " + detail, LogLevel.INFO);
					if (detail != null && detail.Length > 0) {
						message = detail;
					}
					break;
			}

			// The fail message is published before the popup, for every failure case.
			Bus.Publish(new PaymentFailMessage<TResponse>(this));

			if (showPopupMessage != null) {
				Bus.Publish(showPopupMessage);
			} else {
				Bus.Publish<ShowPopupMessage>(new ShowErrorMessage(this, text: message, title: title));
			}
		}
		
		/// <summary>
		/// Passes no detail, so a connection fault always shows the generic message.
		/// OnPurchasePerformed still runs afterwards.
		/// </summary>
		protected virtual void OnPerformPurchaseFault(WebError error) {
			Logger.Log("[Payment:r]Purchase fault: " + error.message, LogLevel.INFO);
			OnFail(PaymentFailure.Connection);
			OnPurchasePerformed();
		}
		
		/// <summary>
		/// The balance from the reply is applied before branching, so the success and failure
		/// handling and any popups already see the server's new balance. A null balance leaves the
		/// current one in place.
		/// </summary>
		protected virtual void OnPerformPurchaseResult(TResponse response) {
			Response = response;

			if (response.Balance != null) {
				this.Balance.Balance = response.Balance;
			}
			response.Request = this;

			// On success, OnPurchasePerformed runs inside OnPerformPurchaseSuccess before
			// PaymentSuccessMessage is published.
			if (response.Result == Requests.PaymentResultIdent.Success) {
				OnPerformPurchaseSuccess(response);
				Bus.Publish(new PaymentSuccessMessage<TResponse>(this, response));
			} else {
				OnFail(response.ErrorReason, response.Detail);
				OnPurchasePerformed();
			}
		}

		protected virtual void OnPerformPurchaseSuccess(TResponse response) {
			Logger.Log("[Payment:r]Payment successful!", LogLevel.INFO);
			OnPurchasePerformed();
		}

		protected virtual void OnPopupCancel(INotification notification) {
			Bus.Publish(new Messages.PaymentCanceledMessage(this));
		}
        protected virtual void OnPopupCancel(INotification notification, IPrice price)
		{
			Bus.Publish(new Messages.PaymentCanceledMessage(this));
		}

		protected virtual void OnPopupConfirmation(INotification notification) {
			PerformPurchase();
		}

		protected virtual void OnPopupConfirmation(INotification notification, IPrice price) {
			PerformPurchase();
		}

		/// <summary>
		/// Hook that runs after each completed attempt, whether it succeeded, failed or hit a
		/// connection fault.
		/// </summary>
		protected virtual void OnPurchasePerformed() {}
		
		protected virtual void OnValidatePriceSuccess () {
			PerformPurchase();
		}

		protected void SelectPrice(IPrice price) {
			_selectedPrice = price;
		}

		/// <summary>
		/// Closing the popup counts as a cancel, the same as the no button.
		/// </summary>
		protected void ShowConfirmationPopup(string title, string content, string icon) {
			ShowConfirmationPopup(title, content, icon, new[] { 
				new NotificationButton(Loca.Get("alert_button_yes"), OnPopupConfirmation), 
				new NotificationButton(Loca.Get("alert_button_no"), OnPopupCancel)
			}, OnPopupCancel);
		}
        protected virtual void ShowConfirmationPopup(string title, string content, ICard card, 
            NotificationButton.NotificationDelegate OnClose = null)
        {
			ShowConfirmationPopup(title, content, card, new[] {
				new NotificationButton(Loca.Get("alert_button_yes"), OnPopupConfirmation), 
				new NotificationButton(Loca.Get("alert_button_no"), OnPopupCancel)
            }, OnClose);
        }


		protected void ShowConfirmationPopup(string title, string content, ICard card, List<PopupDisplayData> additionalData) {
			ShowConfirmationPopup(title, content, card, new[] { 
				new NotificationButton(Loca.Get("alert_button_yes"), OnPopupConfirmation), 
				new NotificationButton(Loca.Get("alert_button_no"), OnPopupCancel)
			}, additionalData);
		}

        protected virtual void ShowConfirmationPopup(string title, string content, string icon, NotificationButton[] buttons, NotificationButton.NotificationDelegate OnClose=null)
        {
			NotificationConfig config = new NotificationConfig(
				typeof(StandardNotification), 
				buttons, 
				new StandardNotificationData {
                    ShowInForeignPark = true,
                    Title = title, 
					OnClose = OnClose, 
					Content = content,
					Icon = icon, 
					Price = _selectedPrice.Clone().SetPrice(_selectedPrice.Price * _amount), 
					Priority = PopupPriority.PRIORITY_USER_INTERACTION
				}
			);

            Bus.Publish<ShowPopupMessage>(new ShowPopupMessage(this, config));
        }

        protected virtual void ShowConfirmationPopup(
	        string title, 
			string content, 
			ICard card, 
			NotificationButton[] buttons, 
			NotificationButton.NotificationDelegate OnClose = null
        )
        {
			NotificationConfig config = new NotificationConfig(
				typeof(StandardNotification), 
				buttons, 
				new StandardNotificationData {
	                ShowInForeignPark = true,
	                Title = title, 
	                Content = content,
					Card = card, 
					Price = _selectedPrice.Clone().SetPrice(_selectedPrice.Price * _amount), 
					Priority = PopupPriority.PRIORITY_USER_INTERACTION,
	                OnClose = OnClose
				}
			);
            
            Bus.Publish<ShowPopupMessage>(new ShowPopupMessage(this, config));
        }

        protected virtual void ShowConfirmationPopup(string title, string content, string icon, NotificationButton[] buttons, IPrice exchangePrice)
        {
			NotificationConfig config = new NotificationConfig(
				typeof(StandardNotification),
				buttons, 
				new StandardNotificationData {
					ShowInForeignPark = true, 
					Title = title, 
					Content = content, 
					Icon = icon, 
					Price = _selectedPrice.Clone().SetPrice(_selectedPrice.Price * _amount), 
					ExchangePrice = exchangePrice, 
					Priority = PopupPriority.PRIORITY_USER_INTERACTION
	            }
			);

            Bus.Publish(new ShowPopupMessage(this, config));
        }


		/// <summary>
		/// The no button has no callback here, so declining publishes no cancel message.
		/// </summary>
		protected void ShowConfirmationPopup(string title, string content, string icon, IPrice exchangePrice) {
			ShowConfirmationPopup(title, content, icon, new[] { 
				new NotificationButton(Loca.Get("alert_button_yes"), OnPopupConfirmation), 
				new NotificationButton(Loca.Get("alert_button_no"))
			}, exchangePrice);
		}

		protected virtual void ValidatePrice() {
			if (_selectedPrice == null) {
				Logger.Log("[Payment:r]ValidatePrice(): price was null!", LogLevel.INFO);
				OnFail(PaymentFailure.NoPriceSelected);
				return;
			}
			ValidatePriceOnClient();
		}
		
		/// <summary>
		/// Throws after reporting Invalid when ExecuteRequest was bypassed. Otherwise it checks the
		/// unit price times the amount, for example 15 times 4 checks 60, and reports Balance or
		/// BalancePremium according to the currency.
		/// </summary>
		protected virtual bool ValidatePriceOnClient(IPrice price = null) {
			if (UserLevel == null || Balance == null) {
				OnFail(PaymentFailure.Invalid);
				throw new Exception("Payment Error: UserLevelProvider or BalanceProvider not set!");
			}

			var priceToConsider = new SimplePrice(
				_selectedPrice.Price * _amount,
				_selectedPrice.Currency);
			
			if (!Balance.Balance.IsSufficient(priceToConsider)) {
				OnFail(_selectedPrice.Currency == Currency.Default ? PaymentFailure.Balance : PaymentFailure.BalancePremium);
				return false;
			}
			OnValidatePriceSuccess();
			return true;
		}

		/// <summary>
		/// Opens the bank window through the bus from the service locator, not the injected Bus.
		/// </summary>
		void OnGotoBank(INotification not) {
			IMessageBus bus = ServiceLocator.Instance.GetService<IMessageBus>();

            bus.Publish<Navigate>(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.RessourcesUsable, null, true));
        }

		void ShowConfirmationPopup(string title, string content, ICard card, NotificationButton[] notificationButton, List<PopupDisplayData> additionalData) {
            NotificationConfig config = new NotificationConfig(
                typeof(StandardNotification),
				notificationButton,
				new StandardNotificationData {
                    ShowInForeignPark = true,
                    Title = title, 
					Content = content, 
					Card = card, 
					Price = _selectedPrice.Clone().SetPrice(_selectedPrice.Price * _amount), 
					AdditionalData = additionalData,
					Priority = PopupPriority.PRIORITY_USER_INTERACTION
				}
			);

            Bus.Publish<ShowPopupMessage>(new ShowPopupMessage(this, config));
        }
	}
}

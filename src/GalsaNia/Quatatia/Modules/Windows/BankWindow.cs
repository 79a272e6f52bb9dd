/*
 * Lets the player choose an amount of premium currency to exchange, shows what it converts to, and
 * sends the exchange as a payment request. Services are fetched in registerServices and read in
 * Init, which also loads the conversion factor from the game constants. The arrow buttons and
 * typed input both update the shared _exchangePremium. UpdateArrows enables each arrow only while
 * a step in its direction stays between zero and the current premium balance. Exchange builds a
 * request from the "exchange" buy option and that amount, then resets the amount to zero.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Windows
{
	public class BankWindow : BaseWindow
	{
		public const string EXCHANGE = "exchange";

		public UILabel ExchangeLabel;
		public UIButton ExchangeButton;
		public UIButton IncreaseButton;
		public UIButton DecreaseButton;
		public UIInput  Input;

		private IPaymentManager _paymentManager;
		private IBalanceProvider _balanceProvider;
		/// <summary>
		/// Premium amount chosen for exchange, shared by the arrows, CalcMoney and Exchange.
		/// </summary>
		private int _exchangePremium;
		private IGameConstants _gameConstants;
		private float _premiumToDollarFactor;

		#region public methods

		public override void OnAwake()
		{
			base.OnAwake();
			// The exchange button stays disabled until CalcMoney sees a positive amount.
			ExchangeButton.isEnabled = false;
		}

		protected override void registerServices()
		{
			base.registerServices();
			_paymentManager = _serviceLocator.GetService<IPaymentManager>();
			_balanceProvider = _serviceLocator.GetService<IBalanceProvider>();
			_gameConstants = _serviceLocator.GetService<IGameConstants>();
		}

		protected override void Init()
		{
			base.Init();
			Input.value = "0";
			_premiumToDollarFactor = _gameConstants.GetNumber("premium_to_dollar_factor");
			UpdateArrows();
		}

		public void IncreaseMoney()
		{
			// No bound check here; UpdateArrows disables IncreaseButton once the amount reaches
			// the balance.
			_exchangePremium++;
			Input.value = _exchangePremium.ToString();

			UpdateArrows();
		}

		public void DecreaseMoney()
		{
			_exchangePremium--;
			Input.value = _exchangePremium.ToString();

			UpdateArrows();
		}

		/// <summary>
		/// A failed parse leaves the amount at 0. An amount above the balance is capped to the
		/// balance and written back to the input. A negative amount is set to 0 for the label and
		/// button, but the input text is left as typed. With a factor of 0.5, an entry of 10 shows
		/// 5.
		/// </summary>
		public void CalcMoney()
		{
			string inputString = Input.value;
			if (inputString == string.Empty)
			{
				inputString = "0";
			}

			int.TryParse(inputString, out _exchangePremium);
			if (_exchangePremium > _balanceProvider.Balance.GetBalance(Currency.Premium))
			{
				_exchangePremium = _balanceProvider.Balance.GetBalance(Currency.Premium);
				Input.value = _exchangePremium.ToString();
			}
			else if (_exchangePremium > 0)
			{
				Input.value = _exchangePremium.ToString();
			}

			if (_exchangePremium < 0)
			{
				_exchangePremium = 0;
			}

			ExchangeLabel.text = (_exchangePremium * _premiumToDollarFactor).ToString();
			ExchangeButton.isEnabled = _exchangePremium > 0;
		}

		public void OnInputClicked()
		{
			// Clears the placeholder zero so typing does not append to it.
			if (Input.value == "0")
			{
				Input.value = string.Empty;
			}
		}

		/*
		 * creates a ExchangeMoneyRequest with the selected amount and executes it
		 */
		public void Exchange()
		{
			IPrice priceObject = _paymentManager.GetBuyOption(EXCHANGE);
			var exchangeRequest = new ExchangeMoneyRequest(priceObject, _exchangePremium, _paymentManager.PaymentService, _premiumToDollarFactor);

			_paymentManager.ExecuteRequest(exchangeRequest);

			_exchangePremium = 0;
			Input.value = 0.ToString();
			UpdateArrows();
		}
		#endregion

		#region private methods

		private void UpdateArrows()
		{
			IncreaseButton.isEnabled = _exchangePremium < _balanceProvider.Balance.GetBalance(Currency.Premium);
			DecreaseButton.isEnabled = _exchangePremium > 0;
		}

		public void BuyPremium()
		{
			_bus.Publish(new Navigate(this, GetType(), NavigateAction.Close, WindowMode.FullyModal));

			PaymentController.Instance.Open();
		}
		#endregion
	}
}

/*
 * Per-currency amounts for payments. BalanceChange stores deltas and Balance stores current
 * amounts, each in a dictionary exposed as Default and Premium properties that Json.NET maps to
 * the backend field names. Balance can check a price against the stored amount and, when the
 * amount is short, publish a popup whose button navigates to the bank window. BalanceConverter
 * creates Balance objects during deserialization and returns null for an array token.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Payment
{
	public class BalanceChange : IBalanceChange
	{
		/// <summary>
		/// Both constructors seed Default and Premium, so only other currencies reach the
		/// missing-key warning.
		/// </summary>
		private Dictionary<Currency, int> _balances;

		[JsonProperty("balance_change")]
		public int BalanceDefault
		{
			get
			{
				return GetBalanceChange(Currency.Default);
			}
			set
			{
				UpdateBalanceChange(Currency.Default, value);
			}
		}

		[JsonProperty("balance_premium_change")]
		public int BalancePremium
		{
			get
			{
				return GetBalanceChange(Currency.Premium);
			}
			set
			{
				UpdateBalanceChange(Currency.Premium, value);
			}
		}

		public BalanceChange()
			: this(0, 0)
		{
		}

		public BalanceChange(int balanceDefault, int balancePremium = 0)
		{
			_balances = new Dictionary<Currency, int>();
			UpdateBalanceChange(Currency.Default, balanceDefault);
			UpdateBalanceChange(Currency.Premium, balancePremium);
		}

		/// <summary>
		/// A missing currency logs a warning and reads as 0 instead of throwing.
		/// </summary>
		public int GetBalanceChange(Currency currency)
		{
			if (_balances.Keys.Contains(currency))
			{
				return _balances[currency];
			}
			Logger.Log("[Payment:r]No balance for currency available: " + currency, LogLevel.WARN);
			return 0;
		}

		/// <summary>
		/// Replaces the stored amount outright rather than adding to it.
		/// </summary>
		public void UpdateBalanceChange(Currency currency, int newAmount)
		{
			if (!_balances.Keys.Contains(currency))
			{
				_balances.Add(currency, newAmount);
			}
			else
			{
				_balances[currency] = newAmount;
			}
		}

		/// <summary>
		/// Writes one "Currency: amount" line per stored entry, each ending in a newline.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			foreach (Currency key in _balances.Keys)
			{
				result = result + key + ": " + _balances[key] + "\n";
			}
			return result;
		}
	}
	public class Balance : IBalance
	{
		private Dictionary<Currency, int> _balances;

		[JsonProperty("balance")]
		public int BalanceDefault
		{
			get
			{
				return GetBalance(Currency.Default);
			}
			set
			{
				UpdateBalance(Currency.Default, value);
			}
		}

		[JsonProperty("balance_premium")]
		public int BalancePremium
		{
			get
			{
				return GetBalance(Currency.Premium);
			}
			set
			{
				UpdateBalance(Currency.Premium, value);
			}
		}

		public Balance()
			: this(0, 0)
		{
		}

		public Balance(int balanceDefault, int balancePremium)
		{
			_balances = new Dictionary<Currency, int>();
			UpdateBalance(Currency.Default, balanceDefault);
			UpdateBalance(Currency.Premium, balancePremium);
		}

		public int GetBalance(Currency currency)
		{
			if (_balances.Keys.Contains(currency))
			{
				return _balances[currency];
			}
			Logger.Log("[Payment:r]No balance for currency available: " + currency, LogLevel.WARN);
			return 0;
		}

		/// <summary>
		/// An equal amount counts as sufficient. A currency with no entry reads as 0, so any
		/// positive price fails.
		/// </summary>
		public bool IsSufficient(Currency currency, int amount)
		{
			int balance = GetBalance(currency);
			return balance >= amount;
		}

		public bool IsSufficient(IPrice price)
		{
			return IsSufficient(price.Currency, price.Price);
		}

		public bool IsSufficientCheckWithPopup(Currency currency, int amount)
		{
			return IsSufficientCheckWithPopup(new SimplePrice(amount, currency));
		}

		/// <summary>
		/// On a shortfall it publishes the popup and returns false at once, without waiting for the
		/// player's choice. Title and text keys use the lowercased currency name, e.g. Premium
		/// gives purchase_error_balance_premium_title.
		/// </summary>
		public bool IsSufficientCheckWithPopup(IPrice price)
		{
			if (IsSufficient(price))
			{
				return true;
			}
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new[] { new NotificationButton(Loca.Get("alert_button_bank"), OnToBank) }, new StandardNotificationData
			{
				Title = Loca.Get("purchase_error_balance_" + price.Currency.ToString().ToLower() + "_title"),
				Content = Loca.Get("purchase_error_balance_" + price.Currency.ToString().ToLower() + "_text"),
				Icon = "icon_diamond"
			})));
			return false;
		}

		private void OnToBank(INotification notification)
		{
			// Opens the bank window in the mode where resources are usable.
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.RessourcesUsable));
		}

		public void UpdateBalance(Currency currency, int newAmount)
		{
			if (!_balances.Keys.Contains(currency))
			{
				_balances.Add(currency, newAmount);
			}
			else
			{
				_balances[currency] = newAmount;
			}
		}

		public override string ToString()
		{
			string result = string.Empty;
			foreach (Currency key in _balances.Keys)
			{
				result = result + key + ": " + _balances[key] + "\n";
			}
			return result;
		}
	}
	public class BalanceConverter : JsonCreationConverter<Balance>
	{
		/// <summary>
		/// Every Balance created here starts at zero for both currencies.
		/// </summary>
		protected override Balance Create(Type objectType, JObject jObject)
		{
			return new Balance();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Reading one token consumes the StartArray, and null is returned in place of a
			// Balance.
			if (reader.TokenType == JsonToken.StartArray)
			{
				reader.Read();
				return null;
			}
			return base.ReadJson(reader, objectType, existingValue, serializer);
		}
	}
}

using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards.Scripts
{
	/// <summary>
	/// Asks how many of a card to buy: the amount starts at one and goes up to what the balance pays
	/// for. The OK button's callback reads Amount.
	/// </summary>
	public class BuyCardNotification : AbstractNotification<BuyCardNotificationData>
	{
		public UILabel Title;
		public UILabel Content;
		public UILabel AmountLabel;
		public UILabel PriceLabel;
		public UIButton IncreaseButton;
		public UIButton DecreaseButton;

		private int _maxAmount;

		/// <summary>
		/// The amount chosen, at least one.
		/// </summary>
		public int Amount { get; private set; }

		public void IncreaseAmount()
		{
			SetAmount(Amount + 1);
		}

		public void DecreaseAmount()
		{
			SetAmount(Amount - 1);
		}

		protected override void ProcessData(BuyCardNotificationData data)
		{
			_onClose = data.OnClose;
			Title.text = data.Title;
			Content.text = data.Content;

			// The most the balance pays for, but always at least one: the purchase itself checks the
			// balance and offers the bank.
			int price = data.Card.Price.Price;
			_maxAmount = price > 0 ? Mathf.Max(1, data.UserMoney.GetBalance(data.Card.Price.Currency) / price) : 1;
			SetAmount(1);
		}

		private void SetAmount(int amount)
		{
			Amount = Mathf.Clamp(amount, 1, _maxAmount);
			AmountLabel.text = Amount.ToString();
			PriceLabel.text = (Amount * _data.Card.Price.Price).ToString();
			IncreaseButton.isEnabled = Amount < _maxAmount;
			DecreaseButton.isEnabled = Amount > 1;
		}
	}
}

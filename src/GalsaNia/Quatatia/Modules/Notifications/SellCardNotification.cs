using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Sells or releases some of a card the player owns. The amount goes from one to the number
	/// owned; SellToggle picks selling (on) or, for animals, releasing (off).
	/// </summary>
	public class SellCardNotification : AbstractNotification<SellCardNotificationData>
	{
		public UILabel Title;
		public UILabel AmountLabel;
		public UIToggle SellToggle;

		private int _maxAmount;

		public ICard Card { get; private set; }

		public int SellAmount { get; private set; }

		public void IncreaseAmount()
		{
			SetAmount(SellAmount + 1);
		}

		public void DecreaseAmount()
		{
			SetAmount(SellAmount - 1);
		}

		protected override void ProcessData(SellCardNotificationData data)
		{
			_onClose = data.OnClose;
			Card = data.Card;
			Title.text = Card.Translation;
			SellToggle.value = true;
			_maxAmount = Mathf.Max(1, Card.Count);
			SetAmount(1);
		}

		private void SetAmount(int amount)
		{
			SellAmount = Mathf.Clamp(amount, 1, _maxAmount);
			AmountLabel.text = SellAmount.ToString();
		}
	}
}

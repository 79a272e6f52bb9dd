using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
	/// <summary>
	/// Shows a price in a popup: the amount and the icon of its currency (diamond for premium,
	/// money otherwise).
	/// </summary>
	public class PriceDisplayConfig : MonoBehaviour
	{
		#region Editor Public Members

		public UILabel PriceLabel;
		public UISprite CurrencySprite;

		#endregion

		#region Private Members

		private IPrice _price;

		#endregion

		#region Public Members

		public IPrice Price
		{
			get { return _price; }
			set
			{
				_price = value;
				if (_price == null)
				{
					return;
				}
				if (PriceLabel != null)
				{
					PriceLabel.text = _price.Price.ToString();
				}
				if (CurrencySprite != null)
				{
					CurrencySprite.spriteName = _price.Currency == Currency.Premium ? "icon_diamond" : "icon_money";
				}
			}
		}

		#endregion
	}
}

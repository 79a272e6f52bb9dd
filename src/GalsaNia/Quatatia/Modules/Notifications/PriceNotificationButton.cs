/*
 * Button variant whose label shows a price and whose click handler receives that price along with
 * the notification.
 */
using System.Linq;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	public class PriceNotificationButton : NotificationButton
	{
		public delegate void PriceNotificationDelegate(INotification notification, IPrice price);

		private IPrice _price;
		/// <summary>
		/// Kept separate from the base handler field, which stays null; OnClickHandler below uses
		/// only this one.
		/// </summary>
		private PriceNotificationDelegate _onClick;


		public PriceNotificationButton(IPrice price, PriceNotificationDelegate handler = null) : base(string.Empty)
		{
			this._price = price;
			this._onClick = handler;
		}

		public override void Register(UIButton button)
		{
			// The base first sets the label to an empty text; the price text then replaces it.
			base.Register(button);

			UILabel label = button.gameObject.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = this._price.Price + string.Empty;
			}

			// Includes inactive sprites, so the currency icon can be found even while hidden.
			var sprites = button.gameObject.GetComponentsInChildren<UISprite>(true);

			if (sprites.Count() == 0)
				return;


		    string currency = string.Empty;
			switch (_price.Currency)
			{
				case Currency.Default:
					currency = "icon_money";
					break;
				case Currency.Premium:
					currency = NotificationIcons.DIAMOND;
					break;
				default:
					break;
			}

			var currencySprite =
				sprites.ToList().FirstOrDefault(x => x.spriteName == currency);

			// Only the matching currency sprite is switched on; other sprites keep their current
			// state.
			if (currencySprite != null)
			{
				currencySprite.gameObject.SetActive(true);
			}
		}

		protected override void OnClickHandler()
		{
			if(this._onClick != null)
			{
				this._onClick.Invoke(this.Notification, this._price);
			}
		}
	}
}

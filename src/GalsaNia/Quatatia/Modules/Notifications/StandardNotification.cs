using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// The plain popup: title, text, an icon sprite and, for purchases, the price.
	/// </summary>
	public class StandardNotification : AbstractNotification<StandardNotificationData>
	{
		public UILabel Title;
		public UILabel Content;
		public UISprite Icon;
		public UILabel PriceLabel;

		protected override void ProcessData(StandardNotificationData data)
		{
			_onClose = data.OnClose;
			Title.text = data.Title;
			Content.text = data.Content;

			Icon.gameObject.SetActive(!string.IsNullOrEmpty(data.Icon));
			Icon.spriteName = data.Icon;

			PriceLabel.gameObject.SetActive(data.Price != null);
			if (data.Price != null)
			{
				PriceLabel.text = data.Price.Price.ToString();
			}
		}
	}
}

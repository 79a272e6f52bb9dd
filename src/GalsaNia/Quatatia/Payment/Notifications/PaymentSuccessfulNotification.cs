/*
 * Popup confirming a payment. ProcessData fills the title, text, card heading and icon, shows a
 * swipe list of the cards when there are any, and sizes the content widget to fit. It then asks
 * the balance provider to refresh, and any earlier swipe provider is cleared before a new one is
 * built.
 */
using Assets.Quatatia.Payment.Notifications;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Payment.Notifications
{
	public class PaymentSuccessfulNotification : BackendNotification<PaymentSuccessfulNotificationData>
	{
		private SwipeListContentProvider<CardViewModel, ICard> _content;

		public UIWidget ContentWidget;

		public UISprite Image;

		public SwipeListConfig SwipeListConfig;

		public UILabel Title;

		public UILabel Text;

		public Transform CardListTransform;

		public UILabel CardsTitle;

		protected override void ProcessData(PaymentSuccessfulNotificationData data)
		{
			base.ProcessData(data);
			if (_content != null)
			{
				_content.ClearContent();
			}
			Title.text = data.Title;
			Text.text = data.Content;
			CardsTitle.text = data.CardsTitle;
			Image.spriteName = data.Icon;
			// With cards the content widget is 904 tall. With none the list is hidden, its heading
			// is blanked and the height shrinks to 260.
			if (data.Cards.Count > 0)
			{
				CardListTransform.gameObject.SetActive(true);
				_content = new SwipeListContentProvider<CardViewModel, ICard>(SwipeListConfig)
				{
					UpdateDelegate = UpdateCardSlot,
					ResetDelegate = ResetCardSlot
				};
				_content.UpdateData(data.Cards, 0);
				SwipeListConfig.UpdateDataProvider(_content);
				ContentWidget.height = 904;
			}
			else
			{
				CardListTransform.gameObject.SetActive(false);
				CardsTitle.text = string.Empty;
				ContentWidget.height = 260;
			}
			// The refresh runs whether or not any cards were included.
			ServiceLocator.Instance.GetService<IBalanceProvider>().RefreshBalance();
		}

		private void UpdateCardSlot(CardViewModel vm, ICard data, int index)
		{
			vm.Card = data;
		}

		private void ResetCardSlot(CardViewModel vm, int index)
		{
			vm.Card = null;
		}
	}
}

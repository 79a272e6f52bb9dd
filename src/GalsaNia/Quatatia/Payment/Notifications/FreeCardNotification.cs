/*
 * Popup that shows free cards in a swipe list. ProcessData marks the backend notification as
 * fetched, unlocks each card, pads an odd-length list with an empty card and rebuilds the list
 * content, clearing any earlier provider first. Closing also asks the manager to close the current
 * popup.
 */
using Assets.Quatatia.Payment.Notifications;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Payment.Notifications
{
	public class FreeCardNotification : BackendNotification<FreeCardNotificationData>
	{
		private SwipeListContentProvider<CardViewModel, ICard> _content;

		public SwipeListConfig SwipeListConfig;

		public UILabel Title;

		public Transform CardListTransform;

		protected override void ProcessData(FreeCardNotificationData data)
		{
			base.ProcessData(data);
			ServiceLocator.Instance.GetService<IBackendNotificationManager>().SetNotificationFetched(data.Id);
			if (_content != null)
			{
				_content.ClearContent();
			}
			// The loop casts each card to VOCard, so every entry must be a VOCard.
			foreach (VOCard card in data.Cards)
			{
				card.ManuallyUnlocked = true;
			}
			// Keeps the list even, e.g. 3 cards get a fourth empty slot; this changes the caller's
			// list.
			if (data.Cards.Count % 2 != 0)
			{
				VOCard item = new VOCard
				{
					IsEmpty = true
				};
				data.Cards.Add(item);
			}
			Title.text = data.Title;
			CardListTransform.gameObject.SetActive(true);
			_content = new SwipeListContentProvider<CardViewModel, ICard>(SwipeListConfig)
			{
				UpdateDelegate = UpdateCardSlot,
				ResetDelegate = ResetCardSlot
			};
			_content.UpdateData(data.Cards, 0);
			SwipeListConfig.UpdateDataProvider(_content);
		}

		private void UpdateCardSlot(CardViewModel vm, ICard data, int index)
		{
			vm.Card = data;
		}

		private void ResetCardSlot(CardViewModel vm, int index)
		{
			vm.Card = null;
		}

		public override void Close()
		{
			base.Close();
			base.Manager.CloseCurrentPopup();
		}
	}
}

/*
 * Lists cards in a swipe list so the player can pick one; clicking a card stores it as
 * SelectedCard and closes the popup. SetFetched reports the notification as fetched, sending the
 * chosen card's id under the key "card", and sends nothing when no card is picked. ProcessData
 * clears the selection, hides the buttons and refills the list from the data.
 */
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Trade;
using Debug = GalsaNia.Core.Utils.Logger;

namespace Galsania.Quatatia.Modules.Friends.Scripts {
	public class FriendGiftNotification : BackendNotification<FriendGiftNotificationData> {
		public UILabel ContentLabel = null;
		public UILabel TitleLabel = null;
		public SwipeListConfig CardViewConfig = null;

		protected FriendGiftNotificationData _data = null;

		private SwipeListContentProvider<CardViewModel, ICard> _cardProvider = null;

		public ICard SelectedCard { get; private set; }

		protected override void ProcessData(FriendGiftNotificationData data) {
			base.ProcessData(data);
			_data = data;
			_onClose = _data.OnClose;
			TitleLabel.text = _data.Title;
			ContentLabel.text = _data.Content;
			// Cleared for each new data so that a pick from an earlier notification is not sent.
			SelectedCard = null;
			HideButtons();
			RefreshSlots();
		}

		public void OnCardSelected(GameObject go) {
			// Expects the clicked object to carry a Binder whose view model is a CardViewModel.
			IViewModel vm = go.GetComponent<Binder>().GetViewModel();
			CardViewModel cardVm = vm as CardViewModel;
			SelectedCard = cardVm.Card;
			Close();
		}

		protected override void SetFetched() {
			if (SelectedCard != null) {
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("card", SelectedCard.Id);
				_manager.SetNotificationFetched(Id, data);
			}
		}


		private void RefreshSlots() {
			// The provider is built once and reused; later calls only hand it new data.
			if (_cardProvider == null) {
				_cardProvider = new SwipeListContentProvider<CardViewModel, ICard>(CardViewConfig) {
					UpdateDelegate = this.UpdateSlot,
					ResetDelegate = this.ResetSlot
				};
			}
			_cardProvider.UpdateData(_data.Cards);
			CardViewConfig.UpdateDataProvider(_cardProvider);
		}

		private void UpdateSlot(CardViewModel vm, ICard card, int index) {
			vm.Card = card;
			// Slots are reused, so each toggle is reset to avoid showing an earlier checked state.
			vm.Toggle.value = false;
			vm.gameObject.SetActive(true);
		}

		private void ResetSlot(CardViewModel vm, int index) {
			vm.Card = null;
			vm.Toggle.value = false;
			vm.gameObject.SetActive(false);
		}
	}
}

/*
 * Shows received friend gifts in a swipe list, with a title, content text and content title taken
 * from the notification data. The list provider is created on the first ProcessData and reused
 * afterwards, and each call hands it the new gifts. The slot callbacks set or clear the gift on
 * each GiftCardViewModel.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using Debug = GalsaNia.Core.Utils.Logger;

namespace Galsania.Quatatia.Modules.Friends.Scripts {
	class FriendGiftReceivedNotification : BackendNotification<FriendGiftReceivedNotificationData> {
		public UILabel ContentLabel = null;
		public UILabel ContentTitleLabel = null;
		public UILabel TitleLabel = null;
		public SwipeListConfig CardViewConfig = null;
		
		
		private FriendGiftReceivedNotificationData _giftData = null;
		protected override void ProcessData(FriendGiftReceivedNotificationData data) {
			base.ProcessData(data);
			_giftData = data;
			_onClose = _giftData.OnClose;

			TitleLabel.text = _giftData.Title;
			ContentLabel.text = _giftData.Content;
			ContentTitleLabel.text = _giftData.ContentTitle;
			RefreshSlots();
		}

		private SwipeListContentProvider<GiftCardViewModel, FriendGift> _cardProvider = null;
		
		private void RefreshSlots() {
			if (_cardProvider == null) {
				_cardProvider = new SwipeListContentProvider<GiftCardViewModel, FriendGift>(CardViewConfig) {
					UpdateDelegate = this.UpdateSlot,
						ResetDelegate = this.ResetSlot
				};
			}
			_cardProvider.UpdateData(_giftData.Gifts);
			CardViewConfig.UpdateDataProvider(_cardProvider);
		}
		
		private void UpdateSlot(GiftCardViewModel vm, FriendGift gift, int index) {
			vm.Gift = gift;
		}
		
		private void ResetSlot(GiftCardViewModel vm, int index) {
			// Clearing the gift lets a reused slot drop its previous entry.
			vm.Gift = null;
		}
	}
}

/*
 * Carries the received gifts and a heading for their list, in addition to the base title and
 * content.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Notifications;

namespace Galsania.Quatatia.Modules.Friends.Scripts {
	public class FriendGiftReceivedNotificationData : BackendNotificationData {
		public IEnumerable<FriendGift> Gifts { get; set; }

		public string ContentTitle { get; set; }
	}
}

/*
 * Carries the cards offered for selection, alongside the base notification fields.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;

namespace Galsania.Quatatia.Modules.Friends.Scripts {
	public class FriendGiftNotificationData : BackendNotificationData {
		public IEnumerable<ICard> Cards { get; set; }
	}
}

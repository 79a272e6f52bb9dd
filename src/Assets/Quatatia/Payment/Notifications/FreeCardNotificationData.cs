/*
 * Backend notification payload that adds a list of cards to show on top of the base notification
 * data.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using System.Collections.Generic;

namespace Assets.Quatatia.Payment.Notifications
{
	public class FreeCardNotificationData : BackendNotificationData
	{
		public List<ICard> Cards { get; set; }

		public FreeCardNotificationData()
		{
		}
	}
}

/*
 * Backend notification payload for a finished payment, adding the cards to show and a heading for
 * that card list to the base data.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using System.Collections.Generic;

namespace Assets.Quatatia.Payment.Notifications
{
	public class PaymentSuccessfulNotificationData : BackendNotificationData
	{
		public List<ICard> Cards { get; set; }

		public string CardsTitle { get; set; }

		public PaymentSuccessfulNotificationData()
		{
		}
	}
}

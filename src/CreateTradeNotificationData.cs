/*
 * Notification data with a second card, shown as the requested card.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;

public class CreateTradeNotificationData : StandardNotificationData
{
    public ICard Card2 { get; set; }
}

/*
 * Carries the credit popup's data, which BlackFridayManager fills from the backend notification's
 * amount and type parameters.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.User;

public class BlackFridayCreditNotificationData : BackendNotificationData
{
    public int NotificationId { get; set; }
    
    public int Amount { get; set; }
    
    public string Type { get; set; }
}

/*
 * Carries the sale object into BlackFridayNotification or SaleNotification; ShowWhenWindowOpen is
 * fixed at true, and the other members are plain settable properties.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public class BlackFridayNotificationData : INotificationData
{
    public VOBlackFriday BlackFriday { get; set; }
    public string Content { get; set; }
    public PopupPriority Priority { get; set; }
    public bool ShowInForeignPark { get; set; }

    public bool ShowWhenWindowOpen
    {
        get { return true; }
    }

    public string Title { get; set; }
    public int Delay { get; set; }
}

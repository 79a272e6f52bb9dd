/*
 * Carries the offer popup's data: its texts, priority, price and the delegate run on click;
 * ShowWhenWindowOpen is fixed at true.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public class BonusActionNotificationData : INotificationData
{
    public string Title { get; set; }
    public string Content { get; set; }
    public PopupPriority Priority { get; set; }
    public bool ShowInForeignPark { get; set; }
    public NotificationDelegate ClickDelegate { get; set; }

    public bool ShowWhenWindowOpen
    {
        get { return true; }
    }

    public int Price { get; set; }
    public int Delay { get; set; }
}

/*
 * Popup payload that carries the bargain; ShowWhenWindowOpen is fixed to true, and the other
 * members are plain settable values.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public class BargainNotificationData : INotificationData
{
    public VOBargain Bargain { get; set; }
    public string Content { get; set; }
    public PopupPriority Priority { get; set; }
    public bool ShowInForeignPark { get; set; }
    public bool ShowWhenWindowOpen{get { return true; }}
    public int Delay { get; set; }
    public string Title { get; set; }
}

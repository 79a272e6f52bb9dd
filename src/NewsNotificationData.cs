/*
 * Plain settable property bag used by both news and advert popups. NewsPopup reads CardId and
 * OpenPayment, AdvertPopup reads ButtonUrl, TargetWindow and ColorValue, and both read
 * BackgroundUrl, ShowCloseButton and NotificationId.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public class NewsNotificationData : INotificationData
{
    public NewsNotificationData() { }

    #region INotificationData Members
    public string BackgroundUrl
    {
        get;
        set;
    }

    public string ButtonUrl
    {
        get;
        set;
    }

    public int CardId
    {
        get;
        set;
    }

    public string Content
    {
        get;
        set;
    }

    public int NotificationId
    {
        get;
        set;
    }

    public PopupPriority Priority
    {
        get;
        set;
    }

    public bool ShowCloseButton
    {
        get;
        set;
    }

    public bool ShowInForeignPark
    {
        get;
        set;
    }

    public string Title
    {
        get;
        set;
    }

    public string TargetWindow
    {
        get;
        set;
    }

    public string ColorValue
    {
        get;
        set;
    }

    public bool OpenPayment
    {
        get;
        set;
    }
    #endregion

    #region INotificationData Member


    /// <summary>
    /// Fixed to true, so these popups may show while a window is open.
    /// </summary>
    public bool ShowWhenWindowOpen
    {
        get { return true; }
    }

    #endregion
    #region INotificationData Member


    /// <summary>
    /// NewsManager's handlers do not set this, so it keeps its default of 0 for them.
    /// </summary>
    public int Delay
    {
        get;
        set;
    }

    #endregion
}

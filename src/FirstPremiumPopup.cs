/*
 * Controls a notification popup whose four labels are filled from fixed localization keys. Both
 * buttons close the notification and the manager's current popup. The okay path also opens the
 * payment controller between those two steps.
 */
using GalsaNia.Quatatia.Payment.Scripts;
using GalsaNia.Quatatia.Services;

/// <summary>
/// Controller class for the FirstPremiumPopup
/// </summary>
public class FirstPremiumPopup : AbstractNotification<FirstPremiumNotificationData>
{
    public UILabel TitleLabel;
    public UILabel HeadlineLabel;
    public UILabel TextLabel;
    public UILabel ButtonlLabel;

    /// <summary>
    /// Callback function for the "Close"-Button.
    /// </summary>
    public void OnClose()
    {
        Close();
        Manager.CloseCurrentPopup();
    }

    /// <summary>
    /// Callback function for the "Okay"-Button.
    /// </summary>
    public void OnOkay()
    {
        Close();
        PaymentController.Instance.Open();
        Manager.CloseCurrentPopup();
    }

    /// <summary>
    /// Ignores the button info it is given, so buttons from the notification config add nothing to
    /// this popup.
    /// </summary>
    protected override void AddButton(GalsaNia.Quatatia.Modules.Notifications.NotificationButton buttonInfo)
    {
    }

    /// <summary>
    /// The data argument is not read; every text comes from a fixed localization key.
    /// </summary>
    protected override void ProcessData(FirstPremiumNotificationData data)
    {
        HeadlineLabel.text = Loca.Get("popup_first_premium_headline");
        TitleLabel.text = Loca.Get("popup_first_premium_title");
        TextLabel.text = Loca.Get("popup_first_premium_content");
        ButtonlLabel.text = Loca.Get("popup_first_premium_button");
    }
}

/*
 * Popup that offers the page like. ProcessData looks up FacebookIntegrationManager, OnOkay starts
 * its like flow and closes, and OnClose only closes. Buttons passed in are not added.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;

public class FacebookLikePopup : AbstractNotification<StandardNotificationData>
{
    private FacebookIntegrationManager facebookManager;

    public override void AddButtons(System.Collections.Generic.IEnumerable<GalsaNia.Quatatia.Modules.Notifications.NotificationButton> buttons)
    {

    }

    public void OnClose()
    {
        this.Manager.CloseCurrentPopup();
    }

    public void OnOkay()
    {
        // The like flow starts before closing; its login and server call continue after the popup
        // is gone.
        this.facebookManager.FacebookLike();
        this.Manager.CloseCurrentPopup();
    }

    protected override void AddButton(GalsaNia.Quatatia.Modules.Notifications.NotificationButton buttonInfo)
    {

    }

    protected override void ProcessData(StandardNotificationData data)
    {
        this.facebookManager = ServiceLocator.Instance.GetService<FacebookIntegrationManager>();
    }
}

/*
 * Share popup that FacebookIntegrationManager fills with a base64 screenshot in data.Content.
 * ProcessData shows the image scaled to 1000 wide along with the task reward text. Share hands the
 * typed message back to the manager and starts the upload flow.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Services;

public class FacebookSharePopup : AbstractNotification<StandardNotificationData>
{
    public UILabel InputTextLabel;
    public UILabel RewardLabel;
    public UITexture ScreenshotPreviewTexture;
    private FacebookIntegrationManager manager;

    public override void AddButtons(System.Collections.Generic.IEnumerable<GalsaNia.Quatatia.Modules.Notifications.NotificationButton> buttons)
    {

    }

    public void Share()
    {
        // A message equal to the localized placeholder counts as no message, so the placeholder is
        // never posted.
        string text = this.InputTextLabel.text.Trim();
        if (text == Loca.Get("label_sharetextinput"))
        {
            text = string.Empty;
        }
        // ShareText must be set before SendScreenshot, because the upload reads it after login.
        this.manager.ShareText = text;
        this.manager.SendScreenshot();
        this.Close();
    }

    protected override void AddButton(GalsaNia.Quatatia.Modules.Notifications.NotificationButton buttonInfo)
    {

    }

    protected override void InternalClose()
    {
        this.Manager.CloseCurrentPopup();
    }

    protected override void ProcessData(StandardNotificationData data)
    {
        this.manager = ServiceLocator.Instance.GetService<FacebookIntegrationManager>();
        this.ScreenshotPreviewTexture.mainTexture = ScreenshotUtil.DecodeTexture(data.Content);
        // Setting the native size first lets keepAspectRatio capture the image's ratio. A
        // 1920x1080 screenshot then becomes 1000 wide by about 562 high.
        this.ScreenshotPreviewTexture.width = this.ScreenshotPreviewTexture.mainTexture.width;
        this.ScreenshotPreviewTexture.height = this.ScreenshotPreviewTexture.mainTexture.height;
        this.ScreenshotPreviewTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        this.ScreenshotPreviewTexture.width = 1000;
        IMiniTaskManager service = ServiceLocator.Instance.GetService<IMiniTaskManager>();
        // Parses the same "type:amount" reward as the manager, but only for display. For example,
        // "ingame:200" yields the ingame amount label with 200, and an unknown type leaves the
        // reward part empty.
        string[] rewardArg = service.GetTask(56).Reward.Split(new char[]
		{
			':'
		});
        string rewardText = string.Empty;
        string rewardType;
        if ((rewardType = rewardArg[0]) != null)
        {
            if (!(rewardType == "premium"))
            {
                if (rewardType == "ingame")
                {
                    rewardText = Loca.Get("label_ingame_amount").Replace("%%amount%%", rewardArg[1]);
                }
            }
            else
            {
                rewardText = Loca.Get("label_premium_amount").Replace("%%amount%%", rewardArg[1]);
            }
        }
        this.RewardLabel.text = Loca.Get("label_sharereward").Replace("%%reward%%", rewardText);
    }
}

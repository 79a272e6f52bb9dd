/*
 * Shows a level-challenge reward picture. The image is fetched from the CDN by the id carried in
 * the notification data. The close paths run the close callback and then close the current popup.
 */
using UnityEngine;
using System.Collections;

using GalsaNia.Core.Service;

using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;


public class LevelChallengeSuccessPopup : AbstractNotification<StandardNotificationData>
{
	public UITexture RewardTexture;

    #region Buttons

    public override void AddButtons(System.Collections.Generic.IEnumerable<GalsaNia.Quatatia.Modules.Notifications.NotificationButton> buttons)
    {

    }

    public override void CloseInstant()
    {
        // Invoked before the manager closes the popup, so the callback still sees this instance.
        if (_onClose != null)
        {
            _onClose(this);
        }
        Manager.CloseCurrentPopup();
    }

    public void OnClose()
    {
        CloseInstant();
    }

    protected override void AddButton(GalsaNia.Quatatia.Modules.Notifications.NotificationButton buttonInfo)
    {
    }

    #endregion

    #region ImplementedAbstract

    protected override void ProcessData(StandardNotificationData data)
    {
		string m;
		// data.Content fills the spot where LevelChallengePopup uses the challenge id, giving the
		// same images/levelchallenge/<id>.png path.
		m = Bootstrap.CdnUrl + string.Concat("images/levelchallenge/", data.Content, ".png");
		ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(m, LoadRewardImageCallback);
    }

	void LoadRewardImageCallback(Texture2D image)
	{
		RewardTexture.mainTexture = image;
	}

    #endregion
}

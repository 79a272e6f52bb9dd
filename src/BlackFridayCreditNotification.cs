/*
 * Shows the popup that reports a credited cashback. ProcessData fills the text and coin count from
 * the notification, colours the coins with a hex value looked up under a key built from the sale
 * type, and starts four image loads whose URLs are built from the same type. Either close handler
 * reports the notification id as fetched to the backend notification manager and then closes. The
 * popup ignores the button list it is given.
 */
using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BlackFridayCreditNotification : BackendNotification<BlackFridayCreditNotificationData>
{
    public UILabel CoinsLabel;

    public UILabel ContentTextLabel;
    /// <summary>
    /// Set in ProcessData. Both close handlers use its NotificationId, and the image coroutines use
    /// its Type, which is why ProcessData stores it before starting them.
    /// </summary>
    private BlackFridayCreditNotificationData notificationData;
    public UITexture UpperLeftImageTexture;
    public UITexture LowerLeftImageTexture;
    public UITexture LowerRightImageTexture;
    public UITexture BackgroundImageTexture;

    public override void AddButtons(System.Collections.Generic.IEnumerable<NotificationButton> buttons)
    {
    }

    /// <summary>
    /// Identical to OnClose: the id is reported before the popup closes.
    /// </summary>
    public void OnCickConfirmCashBack()
    {
        ServiceLocator.Instance.GetService<IBackendNotificationManager>()
            .SetNotificationFetched(notificationData.NotificationId);
        CloseInstant();
    }

    public void OnClose()
    {
        ServiceLocator.Instance.GetService<IBackendNotificationManager>()
            .SetNotificationFetched(notificationData.NotificationId);
        CloseInstant();
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    /// <summary>
    /// If a UIPlayAnimation is present it is played in reverse with _closing set; otherwise the
    /// popup closes at once.
    /// </summary>
    protected override void InternalClose()
    {
        var anim = GetComponent<UIPlayAnimation>();

        if (anim != null)
        {
            _closing = true;
            anim.Play(false);
        }
        else
        {
            Manager.CloseCurrentPopup();
        }
    }

    protected override void OnCloseMessage(CloseCurrentPopupMessage msg)
    {
        Manager.CloseCurrentPopup();
    }

    protected override void ProcessData(BlackFridayCreditNotificationData data)
    {
        notificationData = data;

        // For example, Type "xmas" and Amount 250 read the key "sale_xmas_finish" and replace
        // "[amount]" with "250".
        ContentTextLabel.text = Loca.Get("sale_" + data.Type + "_finish")
            .Replace("[amount]", data.Amount.ToString());

        CoinsLabel.text = data.Amount.ToString();

        // White is the fallback colour. TryParseHtmlString still writes its out value when parsing
        // fails, so the parsed colour is only applied on success.
        var progressBarColor = new Color(1, 1, 1);
        string hex = Loca.Get("sale_" + data.Type + "_payback_text_color");
        Color parsedColor;
        if (ColorUtility.TryParseHtmlString(hex, out parsedColor))
            progressBarColor = parsedColor;
        CoinsLabel.color = progressBarColor;

        // The four loads are independent; each callback fills only its own texture, so the order
        // they finish in does not matter.
        StartCoroutine(LoadUpperLeftImage());
        StartCoroutine(LoadLowerLeftImage());
        StartCoroutine(LoadLowerRightImage());
        StartCoroutine(LoadBackgroundImage());
    }

    IEnumerator LoadUpperLeftImage()
    {
        // Matches the path that VOBlackFriday.UpperLeftImageUrl builds: CdnUrl, then images/sale/,
        // the type, and the file name.
        string url = Bootstrap.CdnUrl + "images/sale/" + notificationData.Type + "/upperleft.png";
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadUpperLeftImageCallback);
        yield return null;
    }

    private void LoadUpperLeftImageCallback(Texture2D callbackTexture)
    {
        UpperLeftImageTexture.mainTexture = callbackTexture;
    }

    IEnumerator LoadLowerLeftImage()
    {
        string url = Bootstrap.CdnUrl + "images/sale/" + notificationData.Type + "/lowerleft.png";
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadLowerLeftImageCallback);
        yield return null;
    }

    private void LoadLowerLeftImageCallback(Texture2D callbackTexture)
    {
        LowerLeftImageTexture.mainTexture = callbackTexture;
    }

    IEnumerator LoadLowerRightImage()
    {
        string url = Bootstrap.CdnUrl + "images/sale/" + notificationData.Type + "/lowerright.png";
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadLowerRightImageCallback);
        yield return null;
    }

    private void LoadLowerRightImageCallback(Texture2D callbackTexture)
    {
        LowerRightImageTexture.mainTexture = callbackTexture;
    }
    
    IEnumerator LoadBackgroundImage()
    {
        string url = Bootstrap.CdnUrl + "images/sale/" + notificationData.Type + "/paybackbackground.png";
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadBackgroundImageCallback);
        yield return null;
    }
    
    private void LoadBackgroundImageCallback(Texture2D callbackTexture)
    {
        BackgroundImageTexture.mainTexture = callbackTexture;
    }
}

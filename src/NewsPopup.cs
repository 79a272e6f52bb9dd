/*
 * Shows a news notification with headline and body text, a background from the CDN or a bundled
 * default, and optionally a preview of one card. ProcessData caches the preview component and the
 * NewsManager, stores the data and starts BuildContent. Close marks the notification fetched
 * before the base close runs, and both the close button and the OK button go through Close. OK
 * also opens the payment dialog when the news asks for it.
 */
using System.Collections;
using System.Collections.Generic;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Modules.Tutorial.Messages;
using GalsaNia.Quatatia.Services;

using UnityEngine;

public class NewsPopup : AbstractNotification<NewsNotificationData> {
    //-------------------------------------------------------------------------
    public GameObject Background;
    public UITexture BackgroundTexture;
    public UILabel BodyText;
    public UILabel ButtonText;
    public GameObject CloseButton;
    public Texture2D DefaultBackground;

    public UILabel HeadlineText;
    public GameObject PreviewGameObject;

    //-------------------------------------------------------------------------
    const string CloseColorTag = "[-]";

    //-------------------------------------------------------------------------
    const string DefaultColorTag = "[000000]";
    //-------------------------------------------------------------------------
    NewsManager manager;
    NewsNotificationData notificationData;
    /// <summary>
    /// Cached from PreviewGameObject in ProcessData, before BuildContent uses it.
    /// </summary>
    GameEntityPreview preview;
    //-------------------------------------------------------------------------
    public override void AddButtons(IEnumerable<NotificationButton> buttons) {}
    //-------------------------------------------------------------------------
    public override void Close() {
        // Every Close marks the notification fetched, whether it comes from the close button or
        // from OK; CloseInstant does not mark it.
        manager.MessageFetched(notificationData.NotificationId);
        base.Close();
    }
    //-------------------------------------------------------------------------
    public override void CloseInstant() {
        // Runs the close callback, drops the current popup and hides the background, without the
        // close animation that InternalClose plays.
        if (_onClose != null) 
			_onClose(this);

        Manager.CloseCurrentPopup();
        Background.SetActive(false);
    }
    //-------------------------------------------------------------------------
    public void OnClose() { Close(); }
    //-------------------------------------------------------------------------
    public void OnOkay() {
        Close();

        // Payment opens after the popup has been asked to close.
        if (notificationData.OpenPayment)
            PaymentController.Instance.Open();
    }
    //-------------------------------------------------------------------------
    protected override void AddButton(NotificationButton buttonInfo) {}
    //-------------------------------------------------------------------------
    protected override void InternalClose() {
        UIPlayAnimation anim = GetComponent<UIPlayAnimation>();
        if (anim != null) {
            _closing = true;
            anim.Play(false);
        } else 
            Manager.CloseCurrentPopup();
    }

    //-------------------------------------------------------------------------
    protected override void OnCloseMessage(CloseCurrentPopupMessage msg) {
        Manager.CloseCurrentPopup();
        Background.SetActive(false);
    }

    //-------------------------------------------------------------------------
    protected override void ProcessData(NewsNotificationData data) {
        preview = PreviewGameObject.GetComponent<GameEntityPreview>();

        manager = ServiceLocator.Instance.GetService<NewsManager>();

        notificationData = data;
        StartCoroutine(BuildContent());
    }       
    //-------------------------------------------------------------------------
    private IEnumerator BuildContent() { 
        // Without a URL the default background is used directly; with one, the loader's callback
        // chooses between the loaded image and the default.
        if (!string.IsNullOrEmpty(notificationData.BackgroundUrl)) 
            yield return StartCoroutine(LoadBackground());
        else {
            BackgroundTexture.mainTexture = DefaultBackground;
            Background.SetActive(true);
        }

        CloseButton.SetActive(notificationData.ShowCloseButton);
        // NGUI color markup wraps both texts: [000000] draws them black, and [-] restores the
        // previous color.
        HeadlineText.text = DefaultColorTag + notificationData.Title + CloseColorTag;
        BodyText.text     = DefaultColorTag + notificationData.Content + CloseColorTag;

        // The single button reads as payment or as OK, matching what OnOkay will do.
        ButtonText.text = notificationData.OpenPayment ? Loca.Get("alert_button_payment") : Loca.Get("alert_button_ok");

        // A positive card id enables the preview before SetData is called; SetData animates animal
        // cards and shows a still image for other cards.
        if (notificationData.CardId > 0) {
            PreviewGameObject.SetActive(true);
            preview.SetData(notificationData.CardId);
        } else
            PreviewGameObject.SetActive(false);
    }

    private IEnumerator LoadBackground()
    {
        // Joins the URL the same way as the advert popup, but without the %lang% substitution.
        string url = (Bootstrap.CdnUrl + notificationData.BackgroundUrl).Replace("/assets/assets", "/assets");                   
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadBackgroundCallback);

        yield return null;
    }

    //-------------------------------------------------------------------------
    void LoadBackgroundCallback(Texture2D callbackTexture) {
        // A failed load falls back to DefaultBackground instead of closing the popup.
        BackgroundTexture.mainTexture = callbackTexture != null ? callbackTexture : DefaultBackground;
        Background.SetActive(true);        
    }
}

/*
 * Shows a backend advert as a popup whose background and button images are fetched from the CDN
 * and tinted with a parsed color. ProcessData stores the data and the NewsManager, then starts
 * BuildContent, which starts both image loads and applies the tint and the close button's
 * visibility. Each load's callback sets its texture, or closes the popup when the image comes back
 * null. OnClose and OnOkay both mark the notification fetched before closing, and OnOkay also asks
 * NewsManager to open the advert's target.
 */
using System.Collections;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;

public class AdvertPopup : AbstractNotification<NewsNotificationData> {
    //-------------------------------------------------------------------------
    public GameObject Background;
    public UISprite BackgroundColorSprite;
    public UITexture BackgroundTexture;
    public UITexture ButtonTexture;
    public GameObject CloseButton;

    //-------------------------------------------------------------------------
    NewsManager manager;
    NewsNotificationData notificationData;

    //-------------------------------------------------------------------------
    public override void AddButtons(System.Collections.Generic.IEnumerable<NotificationButton> buttons) {}
    //-------------------------------------------------------------------------
    public override void CloseInstant() {
        // Closing runs the registered close callback first, then tells the popup manager to drop
        // the current popup, then hides the background.
        if (_onClose != null) 
			_onClose(this);

        Manager.CloseCurrentPopup();
        Background.SetActive(false);
    }
    //-------------------------------------------------------------------------
    public void OnClose() {
        manager.MessageFetched(notificationData.NotificationId);
        CloseInstant();
    }
    //-------------------------------------------------------------------------
    public void OnOkay() {
        // NewsManager.OpenAdvertPopup parses the target string into a shop filter, the payment
        // dialog, or an http/https link.
        manager.MessageFetched(notificationData.NotificationId);
        ServiceLocator.Instance.GetService<NewsManager>().OpenAdvertPopup(notificationData.TargetWindow);
        CloseInstant();
    }
    //-------------------------------------------------------------------------
    protected override void AddButton(NotificationButton buttonInfo) {}
    //-------------------------------------------------------------------------
    protected override void InternalClose() {
        UIPlayAnimation anim = GetComponent<UIPlayAnimation>();
        if (anim != null) 
        {
            // When a close animation is present, _closing is set and the animation is played in
            // reverse; otherwise the popup is removed at once.
            _closing = true;
            anim.Play(false);
        } 
        else 
            Manager.CloseCurrentPopup();
    }
    //-------------------------------------------------------------------------
    protected override void OnCloseMessage(CloseCurrentPopupMessage msg) {
        Manager.CloseCurrentPopup();
        Background.SetActive(false);
    }
    //-------------------------------------------------------------------------
    protected override void ProcessData(NewsNotificationData data) {
        manager = ServiceLocator.Instance.GetService<NewsManager>();

        notificationData = data;
        StartCoroutine(BuildContent());
    }       
    //-------------------------------------------------------------------------
    IEnumerator BuildContent() { 
        // An advert needs both images, so if either URL is null or empty the popup closes instead
        // of loading them.
        if (!string.IsNullOrEmpty(notificationData.BackgroundUrl) &&
            !string.IsNullOrEmpty(notificationData.ButtonUrl))
        {
            // Each load coroutine yields only once after starting its request, so each of these
            // waits lasts one frame; the textures are set later by the callbacks.
            yield return StartCoroutine(LoadBackground());
            yield return StartCoroutine(LoadButton());
        }
        else
            CloseInstant();

        // White is the fallback tint: for example "#ff8800" is upper-cased to "#FF8800" and
        // parsed, while text that does not parse leaves the tint white.
        Color col = new Color(1, 1, 1);
        Color parsedColor;
        if (ColorUtility.TryParseHtmlString(notificationData.ColorValue.ToUpper(), out parsedColor))
            col = parsedColor;
        BackgroundColorSprite.color = col;

        CloseButton.SetActive(notificationData.ShowCloseButton);
    }
    //-------------------------------------------------------------------------
    IEnumerator LoadBackground() {
        // The CDN base and the relative path are joined, a doubled "/assets/assets" segment is
        // collapsed to one, and "%lang%" becomes the device language name, e.g. "English".
        string url = (Bootstrap.CdnUrl + notificationData.BackgroundUrl).Replace("/assets/assets", "/assets").Replace("%lang%", Application.systemLanguage.ToString());
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadBackgroundCallback);

        yield return null;
    }
    //-------------------------------------------------------------------------
    void LoadBackgroundCallback(Texture2D callbackTexture) {
        // A null texture closes the whole popup; a loaded one makes the background visible only at
        // this point.
        if (callbackTexture != null) {
            BackgroundTexture.mainTexture = callbackTexture;
            Background.SetActive(true);
        }
        else
            CloseInstant();
    }
    //-------------------------------------------------------------------------
    IEnumerator LoadButton() {
        string url = (Bootstrap.CdnUrl + notificationData.ButtonUrl).Replace("/assets/assets", "/assets").Replace("%lang%", Application.systemLanguage.ToString());
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(url, LoadButtonCallback);

        yield return null;
    }  
    //-------------------------------------------------------------------------
    void LoadButtonCallback(Texture2D callbackTexture) {
        // A missing button image also closes the popup.
        if (callbackTexture != null)
            ButtonTexture.mainTexture = callbackTexture;
        else
            CloseInstant();
    }
}

/*
 * Previews the captured screenshot and lets the player upload it with an optional message.
 * ProcessData decodes the base64 image that VotingManager put into Content and sizes the preview.
 * Share passes the trimmed text to VotingManager.UploadScreenshot and closes.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class VotingSharePopup : AbstractNotification<StandardNotificationData> {
  #region Public Fields

  public UILabel InputTextLabel;
  public UITexture ScreenshotPreviewTexture;

  #endregion

  #region Public Methods

  public void OnInfo() { }

  public override void AddButtons(IEnumerable<NotificationButton> buttons) { }

  /// <summary>
  /// Text equal to the localized placeholder label counts as no message, so the hint is never
  /// uploaded as the caption.
  /// </summary>
  public void Share() {
    var text = InputTextLabel.text.Trim();
    if (text == Loca.Get("label_sharetextinput")) {
      text = string.Empty;
    }
    manager.UploadScreenshot(text);
    Close();
  }

  #endregion

  #region Private/Protected Methods

  protected override void AddButton(NotificationButton buttonInfo) { }

  protected override void InternalClose() {
    Manager.CloseCurrentPopup();
  }

  /// <summary>
  /// Sizes the widget to the decoded texture first, then fixes the height at 730 and keeps the
  /// aspect ratio. If that makes the widget wider than 1200, the width is fixed at 1200 instead.
  /// Example: a 1920x1080 image becomes about 1298x730, which is too wide, so it ends up 1200x675.
  /// </summary>
  protected override void ProcessData(StandardNotificationData data) {
    manager = ServiceLocator.Instance.GetService<VotingManager>();
    ScreenshotPreviewTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
    ScreenshotPreviewTexture.mainTexture = ScreenshotUtil.DecodeTexture(data.Content);
    ScreenshotPreviewTexture.width = ScreenshotPreviewTexture.mainTexture.width;
    ScreenshotPreviewTexture.height = ScreenshotPreviewTexture.mainTexture.height;
    ScreenshotPreviewTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
    ScreenshotPreviewTexture.height = 730;
    if (ScreenshotPreviewTexture.width > 1200) {
      ScreenshotPreviewTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
      ScreenshotPreviewTexture.width = 1200;
    }
  }

  #endregion

  #region Private Fields

  private VotingManager manager;

  #endregion
}

/*
 * Shows the voting teaser: the reward amount passed in Content, the topic image, and
 * topic-specific localized texts. Its buttons close the popup and then call VotingManager to take
 * a screenshot, open the ranking window or fetch a screenshot to rate. CloseInstant invokes the
 * close callback and closes the current popup directly.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class VotingTeaserPopup : AbstractNotification<StandardNotificationData> {
  #region Public Fields

  public Texture2D DefaultImageTexture;
  public UITexture ImageTexture;
  public UILabel VotingTitleLabel;
  public UILabel VotingTitleLabelShadow;
  public UILabel VotingDescriptionLabel;
  public UILabel CurrencyLabel;

  #endregion

  #region Public Methods

  public override void AddButtons(IEnumerable<NotificationButton> buttons) { }

  /// <summary>
  /// Invokes the close callback, if one is set, before closing the current popup. Each button
  /// handler calls this first and then triggers its next action.
  /// </summary>
  public override void CloseInstant() {
    if (_onClose != null) {
      _onClose(this);
    }
    Manager.CloseCurrentPopup();
  }

  public void OnClose() {
    CloseInstant();
  }

  public void OnNewScreenshot() {
    CloseInstant();
    manager.TakeScreenshot();
  }

  public void OnShowRanking() {
    CloseInstant();
    manager.OpenVotingWindow();
  }

  public void OnVote() {
    CloseInstant();
    manager.GetRandomScreenshot();
  }

  #endregion

  #region Private/Protected Methods

  protected override void AddButton(NotificationButton buttonInfo) { }

  /// <summary>
  /// When a UIPlayAnimation is attached, it is played in reverse and _closing is set instead of
  /// closing immediately. Without an animation the popup closes at once.
  /// </summary>
  protected override void InternalClose() {
    var animation = GetComponent<UIPlayAnimation>();
    if (animation != null) {
      _closing = true;
      animation.Play(false);
    } else {
      Manager.CloseCurrentPopup();
    }
  }

  protected override void OnCloseMessage(CloseCurrentPopupMessage msg) {
    Manager.CloseCurrentPopup();
  }

  /// <summary>
  /// An empty topic falls back to the serialized default texture. Otherwise the image is loaded
  /// from a CDN path built from the topic and assigned in LoadImageCallback. Each text key tries
  /// the topic suffix first and falls back to the base key. Example: topic "winter" tries
  /// voting_teaser_headline_winter before voting_teaser_headline.
  /// </summary>
  protected override void ProcessData(StandardNotificationData data) {
    CurrencyLabel.text = data.Content;
    manager = ServiceLocator.Instance.GetService<VotingManager>();
    if (string.IsNullOrEmpty(manager.GetTopic)) {
      ImageTexture.mainTexture = DefaultImageTexture;
    } else {
      var imageUrl = Bootstrap.CdnUrl + "images/voting/topic/" + manager.GetTopic + ".png";
      _serviceLocator.GetService<ImageLoader>().LoadImage(imageUrl, LoadImageCallback);
    }

    VotingTitleLabel.text = Loca.Has("voting_teaser_headline_" + manager.GetTopic)
      ? Loca.Get("voting_teaser_headline_" + manager.GetTopic)
      : Loca.Get("voting_teaser_headline");
    VotingDescriptionLabel.text = Loca.Has("voting_teaser_description_" + manager.GetTopic)
      ? Loca.Get("voting_teaser_description_" + manager.GetTopic)
      : Loca.Get("voting_teaser_description");
    // The shadow copies the title after the fallback has been chosen, so the two labels always
    // match.
    VotingTitleLabelShadow.text = VotingTitleLabel.text;
  }

  private void LoadImageCallback(Texture2D texture2D) {
    ImageTexture.mainTexture = texture2D;
  }

  #endregion

  #region Private Fields

  private VotingManager manager;

  #endregion
}

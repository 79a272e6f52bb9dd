/*
 * Runs the client side of a screenshot voting feature. It turns itself on once the player's level
 * reaches a server constant, asks the backend for the topic, the rewards and a restart marker, and
 * turns each reply into a popup published on the message bus. InitializeSelf subscribes to the
 * completion events of the VotingService calls and registers with the park simulator, and
 * DeInitializeSelf undoes those subscriptions. The latest restart marker is stored in PlayerPrefs
 * next to the marker that was current at the player's last upload, and this is how a second upload
 * in the same period is detected and warned about. Simulation ticks count down a delay before the
 * teaser popup opens, and downloaded screenshot textures are cached by URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using UnityEngine;
using Object = UnityEngine.Object;

[UsedImplicitly]
public class VotingManager : InitializableService, IScreenshotReciver, ISimulationListener {
  #region Services & Manager

  /// <summary>
  /// Looked up once in the constructor. Its public call objects are the event sources that
  /// InitializeSelf hooks into.
  /// </summary>
  private readonly VotingService service;

  #endregion

  #region Public Properties

  /// <summary>
  /// Last restart marker returned by the backend. It stays 0 until the first getNextRestart reply
  /// arrives.
  /// </summary>
  public int GetNextRestart { get; private set; }
  /// <summary>
  /// Recomputed on every simulation advance. It stays false until the first AdvanceSimulation call.
  /// </summary>
  public bool VotingEnabled { get; private set; }
  /// <summary>
  /// True only when both PlayerPrefs entries exist and hold the same marker, meaning the player
  /// uploaded during the current restart period. Example: last restart 42 and last own image 42
  /// give true, and once a new marker 43 is stored the result becomes false.
  /// </summary>
  public bool HasImage {
    get {
      return PlayerPrefs.HasKey(PlayerPrefsKeyLastOwnImage) && PlayerPrefs.HasKey(PlayerPrefsKeyLastRestart) && PlayerPrefs.GetInt(PlayerPrefsKeyLastOwnImage) == PlayerPrefs.GetInt(PlayerPrefsKeyLastRestart);
    }
  }

  /// <summary>
  /// Returns empty for a null, empty or literal "default" topic, so callers test a single case.
  /// VotingTeaserPopup uses this to choose the default image and text keys.
  /// </summary>
  public string GetTopic {
    get { return string.IsNullOrEmpty(votingTopic) || votingTopic.Equals("default") ? string.Empty : votingTopic; }
  }

  #endregion

  #region Public Methods

  public override InitPriority Priority { get { return InitPriority.HIGH; } }

  /// <summary>
  /// Voting is enabled when the constant exists and its value is at or below the user's level.
  /// Rewards and the restart marker are requested only when the flag goes from false to true.
  /// Because the flag starts false, this also happens on the first tick for a player who already
  /// qualifies, and not on every tick after that.
  /// </summary>
  public void AdvanceSimulation(ParkState state) {
    var constants = ServiceLocator.Instance.GetService<IGameConstants>();
    var lastVotingEnabled = VotingEnabled;
    VotingEnabled = constants.HasConstant("voting_min_level") &&
                    (constants.GetNumber("voting_min_level") <= ServiceLocator.Instance.GetService<IUserManager>().Level.Level);
    if (!lastVotingEnabled && VotingEnabled) {
      service.GetRewards();
      service.GetNextRestart();
    }
  }

  /// <summary>
  /// The flag is read later by GetRandomScreenshotOnComplete, and passing false fetches a
  /// screenshot without showing the rating popup. Overlapping requests share this one flag, so the
  /// value from the last call wins.
  /// </summary>
  public void GetRandomScreenshot(bool openPopup = true) {
    openPopupOnRandomScreenshot = openPopup;
    service.GetRandomScreenshot();
  }

  /// <summary>
  /// Requests the current user's own screenshot. GetScreenshotOnComplete shows the reply in the
  /// Highscore state.
  /// </summary>
  public void GetOwnScreenshot() {
    service.GetScreenshot(ServiceLocator.Instance.GetService<IUserManager>().User.Id);
  }

  /// <summary>
  /// The download runs as a coroutine on the Bootstrap instance, so the receiver is called back
  /// later rather than within this call.
  /// </summary>
  public void LoadImage(string url, IVotingScreenshotReciver reciver) {
    Bootstrap.Instance.StartCoroutine(LoadImageAsync(url, reciver));
  }

  /// <summary>
  /// Publishes two popups in order: first the info text, then the rating popup again for the same
  /// user data.
  /// </summary>
  public void OnInfo(VotingUserData lastSeenScreenshot) {
    var notificationFactory = new NotificationConfig(typeof(StandardNotification),
        new NotificationButton(Loca.Get("alert_button_ok"), null, string.Empty),
        new StandardNotificationData {
          Content = Loca.Get("voting_infotext"),
          Icon = "success"
        });
    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, notificationFactory));

    var data = new ScreenshotRatingData {
      UserData = lastSeenScreenshot
    };
    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(ScreenshotRatingPopup),
        new NotificationButton(string.Empty, null, string.Empty),
        data)));
  }

  /// <summary>
  /// If rewards were never loaded, this sets openTeaser so that GetRewardsOnComplete shows the
  /// teaser when the list arrives. Otherwise it shows the teaser right away using the cached list.
  /// </summary>
  public void OpenTeaserPopup() {
    if (rewards == null) {
      openTeaser = true;
      service.GetRewards();
    } else {
      LoadTeaserPopup();
    }
  }

  public void OpenVotingWindow() {
    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this,
        typeof(VotingHighscoreWindow), NavigateAction.Show, WindowMode.FullyModal));
  }

  /// <summary>
  /// Holds the captured image as base64 text. ScreenshotVisualEffectsDone and UploadScreenshot both
  /// read this field, so it has to be set before either of them runs.
  /// </summary>
  public void ReciveScreenshot(string base64) {
    encodedScreenshot = base64;
  }

  /// <summary>
  /// Passes the base64 image through the Content field of the standard data, and VotingSharePopup
  /// decodes it back into a texture.
  /// </summary>
  public void ScreenshotVisualEffectsDone() {
    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(VotingSharePopup),
        new NotificationButton(string.Empty, null, string.Empty),
        new StandardNotificationData {
          Content = encodedScreenshot
        })));
  }

  /// <summary>
  /// Replaces the %%link%% placeholder in the localized share text with the given link.
  /// </summary>
  public void Share(string link) {
    MobileNative.ShareMessage(Loca.Get("voting_share_message").Replace("%%link%%", link));
  }

  /// <summary>
  /// Checks three cases in order. A username that is not validated gets a name-change prompt and
  /// nothing else. A user who already uploaded this period gets a warning whose OK button still
  /// opens the overlay through OnOkay. Any other user gets the screenshot overlay directly, with
  /// this manager as the receiver.
  /// </summary>
  public void TakeScreenshot() {
    if (!ServiceLocator.Instance.GetService<ISettingsManager>().Settings.UsernameValidated) {
      var notificationFactory = new NotificationConfig(typeof(ChangeUserNameNotification),
          new NotificationButton(Loca.Get("friend_invite_phase_1_further"), OnChangeNameSubmit),
          new StandardNotificationData {
            Title = Loca.Get("popup_change_name_title"),
            Content = Loca.Get("popup_change_user_name_description")
          });
      _bus.Publish(new ShowPopupMessage(this, notificationFactory));
    } else if (HasImage) {
      var notificationFactory = new NotificationConfig(typeof(StandardNotification),
          new NotificationButton(Loca.Get("alert_button_ok"), OnOkay),
          new StandardNotificationData {
            Content = Loca.Get("voting_imagewarning"),
            Icon = "error"
          });
      ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, notificationFactory));
    } else {
      ScreenshotOverlay.Instance.Show(this);
    }
  }

  /// <summary>
  /// Countdown driven by simulation ticks. A value of zero or below does nothing, and the popup
  /// opens on the tick that takes the value from 1 to 0. Example: after a new restart marker sets
  /// 15, the teaser opens on the 15th update.
  /// </summary>
  public void UpdateSimulation() {
    if (showTeaserDelay <= 0) { return; }

    --showTeaserDelay;
    if (showTeaserDelay <= 0) {
      OpenTeaserPopup();
    }
  }

  /// <summary>
  /// Stores the current restart marker as the marker of the last own image before queuing the
  /// upload, so HasImage turns true at once even though the server replies later. The hash is
  /// computed from the same base64 string that is sent.
  /// </summary>
  public void UploadScreenshot(string message) {
    PlayerPrefs.SetInt(PlayerPrefsKeyLastOwnImage, PlayerPrefs.GetInt(PlayerPrefsKeyLastRestart));
    service.UploadScreenshot(encodedScreenshot, message, ScreenshotUtil.GetHash(encodedScreenshot));
  }

  /// <summary>
  /// Only queues the vote. No handler for voteScreenshot is attached in this class, so the reply is
  /// not processed here.
  /// </summary>
  public void Vote(int userId, int points) {
    service.VoteScreenshot(userId, points);
  }

  #endregion

  #region Private/Protected Methods

  /// <summary>
  /// Removes the six handlers that InitializeSelf added and deregisters from the simulator. An
  /// exception at any step skips the steps after it and is swallowed.
  /// </summary>
  protected override void DeInitializeSelf() {
    try {
      service.uploadScreenshot.OnComplete -= UploadScreenshotOnComplete;
      service.getRandomScreenshot.OnComplete -= GetRandomScreenshotOnComplete;
      service.getRewards.OnComplete -= GetRewardsOnComplete;
      service.getNextRestart.OnComplete -= GetNextRestartOnComplete;
      service.getScreenshot.OnComplete -= GetScreenshotOnComplete;
      service.getTopic.OnComplete -= GetTopicOnComplete;
      ServiceLocator.Instance.GetService<ParkSimulator>().DeregisterSimulationListener(this);
    } catch (Exception) {
      // service not running 
    }
  }

  /// <summary>
  /// Handlers are attached before GetTopic is queued, so the reply reaches GetTopicOnComplete. The
  /// image cache is created here, which means LoadImage relies on initialization having run first.
  /// </summary>
  protected override void InitializeSelf() {
    ServiceLocator.Instance.GetService<IBackendNotificationManager>().AddNotificationHandler((int)BackendNotificationTypes.NOTIFICATION_VOTING_REWARD, GetVotingReward);
    loadedImages = new Dictionary<string, Texture2D>();
    service.uploadScreenshot.OnComplete += UploadScreenshotOnComplete;
    service.getRandomScreenshot.OnComplete += GetRandomScreenshotOnComplete;
    service.getRewards.OnComplete += GetRewardsOnComplete;
    service.getNextRestart.OnComplete += GetNextRestartOnComplete;
    service.getScreenshot.OnComplete += GetScreenshotOnComplete;
    service.getTopic.OnComplete += GetTopicOnComplete;
    ServiceLocator.Instance.GetService<ParkSimulator>().RegisterSimulationListener(this);
    service.GetTopic();
  }

  /// <summary>
  /// Keeps the raw topic string. GetTopic filters out empty and "default" values when it is read.
  /// </summary>
  private void GetTopicOnComplete(Newtonsoft.Json.Linq.JToken jToken) {
    votingTopic = jToken["topic"].ToString();
  }

  /// <summary>
  /// Compares the reply with the stored marker to detect a new voting period. Example: stored 7 and
  /// a reply of 7 return early. A reply of 8 stores 8 and starts the teaser countdown, and it also
  /// makes HasImage false because the own-image marker is still 7.
  /// </summary>
  private void GetNextRestartOnComplete(int i) {
    GetNextRestart = i;
    if (PlayerPrefs.HasKey(PlayerPrefsKeyLastRestart) && PlayerPrefs.GetInt(PlayerPrefsKeyLastRestart) == i) {
      //  If it is still the same week, we do not need to do anything.
      return;
    }
    PlayerPrefs.SetInt(PlayerPrefsKeyLastRestart, i);
    //  Otherwise, the teaser popup is shown after 15 simulation updates.
    showTeaserDelay = 15;
  }

  /// <summary>
  /// Sets State to Random before wrapping the data for the rating popup.
  /// </summary>
  private void GetRandomScreenshotOnComplete(VotingUserData userData) {
    if (userData.UserId == 0 || !openPopupOnRandomScreenshot) {
      // The user did not have something to rate.
      return;
    }
    userData.State = VotingHighscoreWindow.State.Random;

    var screenshotPopupData = new ScreenshotRatingData {
      UserData = userData
    };

    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
        new NotificationConfig(typeof(ScreenshotRatingPopup),
            new NotificationButton(string.Empty, null, string.Empty), screenshotPopupData)));
  }

  /// <summary>
  /// Follows the same flow as the random case, but sets the Highscore state and ignores
  /// openPopupOnRandomScreenshot.
  /// </summary>
  private void GetScreenshotOnComplete(VotingUserData userData) {
    if (userData.UserId == 0) {
      // There is no screenshot to show.
      return;
    }
    userData.State = VotingHighscoreWindow.State.Highscore;

    var screenshotPopupData = new ScreenshotRatingData {
      UserData = userData
    };

    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
        new NotificationConfig(typeof(ScreenshotRatingPopup),
            new NotificationButton(string.Empty, null, string.Empty), screenshotPopupData)));
  }

  /// <summary>
  /// Caches the list for LoadTeaserPopup. If OpenTeaserPopup was waiting for it, the flag is
  /// cleared before the teaser is shown, so a later rewards reply does not open the teaser again.
  /// </summary>
  private void GetRewardsOnComplete(List<int> ints) {
    rewards = ints;
    if (openTeaser) {
      openTeaser = false;
      LoadTeaserPopup();
    }
  }

  /// <summary>
  /// Handles backend voting reward notifications. It refreshes the payment balance and returns the
  /// popup config to the caller instead of publishing it. Rank and amount come from the
  /// notification's position and amount params. The notification Id is stored in the data so that
  /// OnRewardOkay can mark the notification as fetched.
  /// </summary>
  private NotificationConfig GetVotingReward(VOBackendNotification notification) {
    ServiceLocator.Instance.GetService<IPaymentManager>().RefreshBalance();
    var notificationFactory = new NotificationConfig(typeof(StandardNotification),
        new NotificationButton(Loca.Get("alert_button_ok"), OnRewardOkay),
        new StandardNotificationData {
          Title = Loca.Get("voting_reward_title"),
          Content = Loca.Get("voting_reward_text")
          .Replace("%%rank%%", notification.Params["position"].ToString())
          .Replace("%%reward%%", Loca.Get("label_premium_amount")
                    .Replace("%%amount%%", notification.Params["amount"].ToString())),
          Priority = PopupPriority.PRIORITY_EXTERNAL,
          Icon = "icon_diamond",
          Id = notification.Id
        });

    return notificationFactory;
  }

  /// <summary>
  /// Casts the popup data back to StandardNotificationData to recover the backend Id set in
  /// GetVotingReward.
  /// </summary>
  private void OnRewardOkay(INotification notification) {
    ServiceLocator.Instance.GetService<IBackendNotificationManager>()
      .SetNotificationFetched((notification.GetData() as StandardNotificationData).Id);
  }

  /// <summary>
  /// Hands over a cached texture immediately. Otherwise it waits for the WWW download, and on an
  /// error it exits without calling the receiver. A successful download is cached under its URL, so
  /// later requests for that URL reuse the texture.
  /// </summary>
  private IEnumerator LoadImageAsync(string url, IVotingScreenshotReciver reciver) {
    if (loadedImages.ContainsKey(url)) {
      reciver.ReciveScreenshot(loadedImages[url]);
    } else {
      var www = new WWW(url);
      yield return www;
      if (www.error != null) {
        yield break;
      }
      loadedImages[url] = www.texture;
      reciver.ReciveScreenshot(loadedImages[url]);
    }
  }

  /// <summary>
  /// Pressing OK on the already-uploaded warning still opens the overlay, so the warning does not
  /// prevent a new upload.
  /// </summary>
  private void OnOkay(INotification notification) {
    ScreenshotOverlay.Instance.Show(this);
  }

  /// <summary>
  /// Reads the typed name from the popup's input label and submits it through UserService.
  /// </summary>
  private void OnChangeNameSubmit(INotification notification) {
    ServiceLocator.Instance.GetService<UserService>().ChangeUserName(((ChangeUserNameNotification)notification).InputLabel.text);
  }

  /// <summary>
  /// Shows the first reward entry as the amount, or 0 when the list is null or empty. Example:
  /// rewards [500, 200] put 500 into the amount text.
  /// </summary>
  public void LoadTeaserPopup() {
    var reward = Loca.Get("label_premium_amount").Replace("%%amount%%", rewards != null && rewards.Count > 0 ? rewards.First().ToString() : "0");
    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(VotingTeaserPopup),
        new NotificationButton(string.Empty, null, string.Empty),
      new StandardNotificationData {
        Content = reward
      })));
  }

  /// <summary>
  /// After an upload, shows the user data returned by the server in the rating popup.
  /// </summary>
  private void UploadScreenshotOnComplete(UploadScreenshotResponse userData) {
    var screenshotPopupData = new ScreenshotRatingData {
      UserData = userData.UserData
    };
    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
        new NotificationConfig(typeof(ScreenshotRatingPopup),
            new NotificationButton(string.Empty, null, string.Empty), screenshotPopupData)));
  }

  #endregion

  #region Private Fields

  /// <summary>
  /// These PlayerPrefs keys store the last restart marker seen and the marker that was current at
  /// the last own upload. HasImage compares the two values.
  /// </summary>
  private const string PlayerPrefsKeyLastRestart = "ZooM_Voting_last_restart";
  private const string PlayerPrefsKeyLastOwnImage = "ZooM_Voting_last_own_voting_image";
  private string encodedScreenshot;
  private Dictionary<string, Texture2D> loadedImages;
  private bool openTeaser;
  private List<int> rewards;
  private bool openPopupOnRandomScreenshot;
  /// <summary>
  /// -1 means no countdown is pending, and UpdateSimulation ignores any value at or below zero.
  /// </summary>
  private int showTeaserDelay = -1;
  private string votingTopic;

  /// <summary>
  /// Resolves VotingService here, so that service has to be available from the locator before this
  /// manager is constructed.
  /// </summary>
  public VotingManager(IMessageBus messageBus) : base(messageBus) {
    service = ServiceLocator.Instance.GetService<VotingService>();
  }

  #endregion
}

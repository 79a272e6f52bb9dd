/*
 * Shows one voted screenshot in a popup, lets the player vote once, view it fullscreen, share it
 * or fetch a random one. ProcessData resets the view, subscribes to the voting service's
 * random-screenshot completion and asks VotingManager to load the image, with the popup itself as
 * receiver. Each new entry, whether from ProcessData or a random fetch, passes through
 * SetupVoting, which picks hall-of-fame, already-voted, own-zoo or open-voting presentation. Close
 * removes the subscription before the base close runs.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;

public class ScreenshotRatingData : INotificationData
{
    public string Content { get; set; }
    public PopupPriority Priority { get; set; }
    /// <summary>
    /// The setter discards its value, so this data is never shown in a foreign park.
    /// </summary>
    public bool ShowInForeignPark { get { return false; } set { } }
    public bool ShowWhenWindowOpen { get { return true; } }
    public string Title { get; set; }

    public VotingUserData UserData { get; set; }

    public int Delay { get; set; }
}

public class ScreenshotRatingPopup : AbstractNotification<ScreenshotRatingData>, IVotingScreenshotReciver
{
    public Transform MessageBubble;

    public GameObject GetRandomScreenshotButton;

    public GameObject HallOfFameArea;
    public GameObject RatingArea;
    public UILabel LowerInfoLabel;
    public UILabel MessageLabel;
    public UITexture ScreenshotPreviewTexture;
    public UILabel UpperInfoLabel;
    public UIButton[] VoteButtons;
    public UILabel VotingTextLabel;
    public UILabel VotingTitleLabel;
    public UITexture FullscreenImage;
    public UIWidget FullscreenLightbox;
    public UIPanel FullscreenPanel;
    public TweenScale FullscreenScaleTween;

    private VotingManager manager;

    private bool showFullscreen = false;

    /// <summary>
    /// False for the first image after ProcessData, so it appears without the scale tween; later
    /// images replay it.
    /// </summary>
    private bool playChrossfade;

    public override void AddButtons(IEnumerable<NotificationButton> buttons)
    {
    }

    public void OnDisableFullscreen()
    {
        SetFullscreenImage(false);
    }

    public void OnFullscreen()
    {
        SetFullscreenImage(true);
    }

    public void OnInfo()
    {
        Close();
        manager.OnInfo(Data.UserData);
    }

    public void OnRandomScreenshot()
    {
        manager.GetRandomScreenshot(openPopup: false);
    }

    public void OnShare()
    {
        manager.Share(Data.UserData.ShareUrl);
    }

    /// <summary>
    /// The same tween runs forward to open and in reverse to close, so the panel is hidden only
    /// when a tween finishes while fullscreen is off.
    /// </summary>
    public void OnTweenFinished()
    {
        if (!showFullscreen)
        {
            FullscreenPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sizes the widget to the texture's native size in Free mode, then switches to height-based
    /// aspect and sets the height. Example: a 1280×720 image ends at height 703 and a width of
    /// about 1250.
    /// </summary>
    public void ReciveScreenshot(Texture2D screenshot)
    {
        if (playChrossfade)
        {
            ScreenshotPreviewTexture.gameObject.GetComponent<TweenScale>().ResetToBeginning();
            ScreenshotPreviewTexture.gameObject.GetComponent<TweenScale>().PlayForward();
        }
        playChrossfade = true;

        ScreenshotPreviewTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        ScreenshotPreviewTexture.mainTexture = screenshot;
        ScreenshotPreviewTexture.width = ScreenshotPreviewTexture.mainTexture.width;
        ScreenshotPreviewTexture.height = ScreenshotPreviewTexture.mainTexture.height;
        ScreenshotPreviewTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        ScreenshotPreviewTexture.height = 703;
    }

    /// <summary>
    /// AlreadyVotet blocks a second vote. The local score and labels update before VotingManager is
    /// told, so the new total shows at once. Example: Score 10 with Vote3 becomes 13.
    /// </summary>
    private void Vote(int points)
    {
        if (Data.UserData.AlreadyVotet)
        {
            return;
        }

        Data.UserData.AlreadyVotet = true;
        Data.UserData.Score += points;
        SetupVoting();

        manager.Vote(Data.UserData.UserId, points);
    }

    public void Vote1()
    {
        Vote(1);
    }

    public void Vote2()
    {
        Vote(2);
    }

    public void Vote3()
    {
        Vote(3);
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void InternalClose()
    {
        Manager.CloseCurrentPopup();
    }

    protected override void ProcessData(ScreenshotRatingData data)
    {
        playChrossfade = false;
        FullscreenPanel.gameObject.SetActive(false);
        showFullscreen = false;
        ScreenshotPreviewTexture.mainTexture = null;

        manager = ServiceLocator.Instance.GetService<VotingManager>();
        // Subscribed on every ProcessData and removed in Close; a popup that is not closed through
        // Close keeps receiving random results.
        ServiceLocator.Instance.GetService<VotingService>().getRandomScreenshot.OnComplete += GetRandomScreenshotOnComplete;
        manager.LoadImage(Data.UserData.ScreenshotUrl, this);
        SetupVoting();
    }

    /// <summary>
    /// Replaces the shown entry with the random result and reloads it. By now playChrossfade is
    /// true, so the new image is tweened in.
    /// </summary>
    void GetRandomScreenshotOnComplete(VotingUserData votingUserData)
    {
        Data.UserData = votingUserData;
        manager.LoadImage(Data.UserData.ScreenshotUrl, this);
        SetupVoting();
    }

    public override void Close()
    {
        try
        {
            // Any exception from the lookup or unsubscription is swallowed, so base.Close always
            // runs.
            ServiceLocator.Instance.GetService<VotingService>().getRandomScreenshot.OnComplete -= GetRandomScreenshotOnComplete;
        }
        catch (System.Exception) { }
        base.Close();
    }

    /// <summary>
    /// Fits the image to the lightbox height, with width derived from the preview's aspect ratio.
    /// If that is too wide, it switches to width-based fitting and clamps. Example: a 1000×600
    /// lightbox and aspect 2 give width 1200, which is clamped to 1000, so the height follows at
    /// 500.
    /// </summary>
    private void SetFullscreenImage(bool set)
    {
        this.showFullscreen = set;
        if (set)
        {
            FullscreenPanel.gameObject.SetActive(true);
            FullscreenImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            FullscreenImage.mainTexture = ScreenshotPreviewTexture.mainTexture;
            FullscreenImage.height = FullscreenLightbox.height;
            FullscreenImage.width = Mathf.RoundToInt(FullscreenImage.height * ScreenshotPreviewTexture.aspectRatio);
            if (FullscreenImage.width > FullscreenLightbox.width)
            {
                FullscreenImage.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                FullscreenImage.width = FullscreenLightbox.width;
            }
            FullscreenScaleTween.PlayForward();
        }
        else
        {
            FullscreenScaleTween.PlayReverse();
        }
    }

    private void SetupVoting()
    {
        UpperInfoLabel.text = Loca.Get("voting_numberofvotes").Replace("%%amount%%", Data.UserData.Score.ToString());
        LowerInfoLabel.text = Loca.Get("voting_zooofplayer").Replace("%%user%%", Data.UserData.UserName);

        MessageLabel.text = Data.UserData.Message;
        if (string.IsNullOrEmpty(MessageLabel.text))
        {
            MessageLabel.text = Loca.Get("voting_nomessage");
        }

        if (Data.UserData.State == VotingHighscoreWindow.State.HallOfFame)
        {
            VotingTitleLabel.text = Loca.Get("label_sharevotetitle");
            HallOfFameArea.SetActive(true);
            RatingArea.SetActive(false);
            GetRandomScreenshotButton.SetActive(false);
            // Date is counted in seconds from the Unix epoch.
            VotingTextLabel.text = Loca.Get("voting_halloffamedate").Replace("%%date%%", GalsaNia.Quatatia.Helper.DateUtils.DateOnlyString(new System.DateTime(1970, 1, 1).AddSeconds(Data.UserData.Date)));
            MessageBubble.gameObject.SetActive(false);
        }
        else
        {
            MessageBubble.gameObject.SetActive(true);

            HallOfFameArea.SetActive(false);
            RatingArea.SetActive(true);
            GetRandomScreenshotButton.SetActive(true);
            VotingTextLabel.text = string.Empty;

            if (Data.UserData.AlreadyVotet)
            {
                VotingTitleLabel.text = Loca.Get("voting_alreadydone");
                // These loops index three buttons, so VoteButtons needs at least three entries.
                for (int i = 0; i < 3; i++)
                {
                    VoteButtons[i].isEnabled = false;
                }
            }
            else if (Data.UserData.UserId == ServiceLocator.Instance.GetService<IUserManager>().User.Id)
            {
                // The player cannot vote for their own zoo and cannot fetch a random screenshot
                // from this view.
                VotingTitleLabel.text = Loca.Get("voting_ownzoo");
                for (int i = 0; i < 3; i++)
                {
                    VoteButtons[i].isEnabled = false;
                }
                GetRandomScreenshotButton.SetActive(false);
            }
            else
            {
                VotingTitleLabel.text = Loca.Get("label_sharevotetitle");
                for (int i = 0; i < 3; i++)
                {
                    VoteButtons[i].isEnabled = true;
                }
            }
        }
    }
}

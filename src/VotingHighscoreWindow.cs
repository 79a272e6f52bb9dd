/*
 * Shows voting screenshots a page at a time as a top list, a hall of fame or random screenshots.
 * Handlers set currentState, and most then call UpdateData, which stores the start offset and asks
 * VotingService for one entry more than a page holds. The service's OnComplete events are hooked
 * in Init and unhooked in DeInit, and each starts the Setup coroutine, which rebuilds the grid
 * entries and the pagination controls. Init also prompts for a user name when the settings say it
 * is not validated, and OnUserNameChanged answers the reply with follow-up popups. Update
 * refreshes a countdown label while the welcome overlay is hidden.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Achievements.Scripts;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Statistics.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VotingHighscoreWindow : BaseWindow
{
    /// <summary>
    /// Picks which list UpdateData requests; Setup also copies it onto each VotingUserData before
    /// that entry is set up.
    /// </summary>
    public enum State
    {
        Highscore,
        HallOfFame,
        Random,
        None
    }

    /// <summary>
    /// Page size; requests ask for one more than this, so a tenth item signals a further page
    /// without being shown.
    /// </summary>
    private const int EntriesPerPage = 9;
    public GameObject WellcomeOverlay;

    public Transform EntryPrefab;
    public GameObject Grid;

    public UIButton NextPageButton;
    public UILabel PageLabel;
    public UIButton PrevPageButton;

    public UIButton OwnImageButton;

    public Transform EmptyText;
    public UILabel TimerLabel;

    /// <summary>
    /// Zero-based offset of the first shown entry; always moved in steps of EntriesPerPage.
    /// </summary>
    private int currentStartValue;
    private State currentState;
    private List<Transform> entries;
    private bool hasNextPage;
    private VotingManager manager;
    private VotingService service;
    /// <summary>
    /// Setup ends at once while this is set, so a response that arrives during the frame waits is
    /// dropped, not queued.
    /// </summary>
    private bool setupInProgress;
    /// <summary>
    /// Cleared when a page button sends a request and set again only at the end of Setup, so
    /// repeated clicks cannot skip several pages before the response arrives.
    /// </summary>
    bool paginationIEnabled;

    #region action callbacks

    public override void OnCloseClicked()
    {
        _bus.Publish(new Navigate(this, GetType(), NavigateAction.Close, WindowMode.FullyModal, null, true));
    }

    /// <summary>
    /// Unlike the top list and hall of fame handlers, this does not call UpdateData, so the offset
    /// and the grid are left as they are here.
    /// </summary>
    public void OnGetRandomImage()
    {
        currentState = State.Highscore;
        manager.GetRandomScreenshot(true);
    }

    public void OnGetTopVotes()
    {
        currentState = State.Highscore;
        UpdateData(0);
    }

    public void OnOwnImage()
    {
        currentState = State.Highscore;
        ServiceLocator.Instance.GetService<VotingManager>().GetOwnScreenshot();
    }

    public void OnHallOfFame()
    {
        currentState = State.HallOfFame;
        UpdateData(0);
    }

    /// <summary>
    /// The window is closed before the screenshot is taken.
    /// </summary>
    public void OnNewImage()
    {
        _bus.Publish(new Navigate(this, GetType(), NavigateAction.Close, WindowMode.FullyModal, null, true));
        ServiceLocator.Instance.GetService<VotingManager>().TakeScreenshot();
    }

    public void OnNextPage()
    {
        if (hasNextPage && paginationIEnabled)
        {
            paginationIEnabled = false;
            // From offset 9 this requests offset 18, which Setup then shows as page 3.
            UpdateData(currentStartValue + EntriesPerPage);
        }
    }

    public void OnPrevPage()
    {
        // Offsets start at 0 and move by 9, so this check keeps them from going negative.
        if (currentStartValue > 0 && paginationIEnabled)
        {
            paginationIEnabled = false;
            UpdateData(currentStartValue - EntriesPerPage);
        }
    }

    public void ShowAchievements()
    {
        _bus.Publish(new Navigate(this, typeof (AchievementWindow), NavigateAction.Show, WindowMode.FullyModal));
    }

    public void ShowStatistics()
    {
        _bus.Publish(new Navigate(this, typeof (StatisticsWindow), NavigateAction.Show, WindowMode.FullyModal));
    }

    public void OnContinue()
    {
        // After Init the state is Random, so the first call fetches random screenshots and hides
        // the welcome overlay.
        UpdateData(0);
    }

    public void OnInfo()
    {
        var config = new NotificationConfig(typeof (StandardNotification),
            new NotificationButton[]
            {
                new NotificationButton(Loca.Get("alert_button_ok"))
            },
            new StandardNotificationData()
            {
                Content = Loca.Get("voting_infotext2"),
                Icon = "success"
            });
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, config));
    }

    #endregion

    protected override void DeInit()
    {
        // Removes the handlers added in Init so later service responses no longer call into this
        // window.
        service.getTopList.OnComplete -= GetTopListOnOnComplete;
        service.getWinnersList.OnComplete -= GetWinnersListOnOnComplete;
        service.getRandomScreenshots.OnComplete -= GetRandomScreenshotsOnComplete;
        base.DeInit();
    }

    protected override void Init()
    {
        base.Init();
        service = ServiceLocator.Instance.GetService<VotingService>();
        manager = ServiceLocator.Instance.GetService<VotingManager>();
        service.getTopList.OnComplete += GetTopListOnOnComplete;
        service.getWinnersList.OnComplete += GetWinnersListOnOnComplete;
        service.getRandomScreenshots.OnComplete += GetRandomScreenshotsOnComplete;
        // Both page buttons stay disabled until the first Setup sets them.
        PageLabel.text = "1";
        NextPageButton.isEnabled = false;
        PrevPageButton.isEnabled = false;

        AddSubscribtionForCleanup(_bus.Subscribe<UserNameChangedMessage>(OnUserNameChanged));
        // Closing this name prompt closes the whole window through OnChangeUserNotificationClosed.
        if (!ServiceLocator.Instance.GetService<ISettingsManager>().Settings.UsernameValidated)
        {
            var config = new NotificationConfig(typeof (ChangeUserNameNotification),
                new NotificationButton[]
                {
                    new NotificationButton(Loca.Get("friend_invite_phase_1_further"), OnChangeNameSubmit)
                },
                new StandardNotificationData()
                {
                    Title = Loca.Get("popup_change_name_title"),
                    OnClose = OnChangeUserNotificationClosed,
                    Content = Loca.Get("popup_change_user_name_description")
                });
            _bus.Publish(new ShowPopupMessage(this, config));
        }
        ClearContent();
        // Set after ClearContent, which also creates the entries list on first use.
        currentState = State.Random;
        WellcomeOverlay.SetActive(true);
    }

    private void GetRandomScreenshotsOnComplete(List<VotingUserData> votingUserDatas)
    {
        // Runs on this window's own MonoBehaviour, while the top and winners handlers start Setup
        // on Bootstrap.Instance, so only this one stops if the window's object is deactivated.
        StartCoroutine(Setup(votingUserDatas));
    }

    private void OnChangeNameSubmit(INotification notification)
    {
        // The reply comes back as a UserNameChangedMessage, handled in OnUserNameChanged.
        ServiceLocator.Instance.GetService<UserService>()
            .ChangeUserName(((ChangeUserNameNotification) notification).InputLabel.text);
    }

    private void OnChangeUserNotificationClosed(INotification notification)
    {
        OnCloseClicked();
    }

    private void OnUserNameChanged(UserNameChangedMessage msg)
    {
        // "user_exists" and "same_name" reopen the name prompt with a different title; any other
        // state is treated as success.
        if (msg.Response.State == "user_exists")
        {
            var config = new NotificationConfig(typeof (ChangeUserNameNotification),
                new NotificationButton[]
                {
                    new NotificationButton(Loca.Get("friend_invite_phase_1_further"), OnChangeNameSubmit)
                },
                new StandardNotificationData()
                {
                    Title = Loca.Get("popup_name_already_exists_title"),
                    OnClose = OnChangeUserNotificationClosed,
                    Content = Loca.Get("popup_name_already_exists_description")
                });
            _bus.Publish(new ShowPopupMessage(this, config));
        }
        else if (msg.Response.State == "same_name")
        {
            var config = new NotificationConfig(typeof (ChangeUserNameNotification),
                new NotificationButton[]
                {
                    new NotificationButton(Loca.Get("friend_invite_phase_1_further"), OnChangeNameSubmit)
                },
                new StandardNotificationData()
                {
                    Title = Loca.Get("popup_name_same_name_title"),
                    OnClose = OnChangeUserNotificationClosed,
                    Content = Loca.Get("popup_name_same_name_description")
                });
            _bus.Publish(new ShowPopupMessage(this, config));
        }
        else
        {
            var config = new NotificationConfig(typeof (StandardNotification),
                new NotificationButton[]
                {
                    new NotificationButton(Loca.Get("alert_button_ok"))
                },
                new StandardNotificationData
                {
                    Title = Loca.Get("popup_name_changed_successful_title"),
                    Content = Loca.Get("popup_name_changed_successful_content", "name", msg.Response.Username),
                    Icon = "icon_hands"
                });
            _bus.Publish(new ShowPopupMessage(this, config));
        }
    }

    private void GetTopListOnOnComplete(List<VotingUserData> rankingDataResponse)
    {
        Bootstrap.Instance.StartCoroutine(Setup(rankingDataResponse));
    }

    private void GetWinnersListOnOnComplete(List<VotingUserData> votingUserDatas)
    {
        Bootstrap.Instance.StartCoroutine(Setup(votingUserDatas));
    }

    private IEnumerator Setup(IList<VotingUserData> data)
    {
        if (setupInProgress)
            yield break;
        setupInProgress = true;
        ClearContent();
        OwnImageButton.isEnabled = manager.HasImage;
        #region setup entries

        Grid.GetComponent<UIGrid>().repositionNow = true;
        // Waits for three ends of frame, giving the deferred Destroy calls from ClearContent time
        // to take effect before new entries are added.
        for (int i = 0; i < 3; i++)
            yield return new WaitForEndOfFrame();
        // At most 9 entries are built; a tenth item only feeds hasNextPage.
        int count = Mathf.Min(EntriesPerPage, data.Count);
        for (int i = 0; i < count; i++)
        {
            data[i].State = currentState;
            Transform entry = Instantiate(EntryPrefab);
            // Setting parent keeps the world transform, so scale and local position are reset
            // right after.
            entry.parent = Grid.transform;
            entry.localScale = new Vector3(1, 1, 1);
            entry.localPosition = new Vector3();
            entries.Add(entry);
            // Rank is offset plus index plus one: at offset 18 the first entry is rank 19.
            entry.GetComponent<VotingHighscoreEntry>().Setup(currentStartValue + i + 1, data[i]);
        }

        hasNextPage = data.Count > EntriesPerPage;
        // Offset 18 gives 18 / 9 + 1 = 3; offsets are multiples of 9, so the ceiling does not
        // change the result.
        PageLabel.text = Mathf.CeilToInt(currentStartValue/(float) EntriesPerPage + 1)
            .ToString();
        Grid.GetComponent<UIGrid>().repositionNow = true;
        PrevPageButton.isEnabled = currentStartValue > 0;
        NextPageButton.isEnabled = hasNextPage;

        #endregion

        setupInProgress = false;

        // An empty result shows the empty text only for the top list and random states; the hall
        // of fame shows none.
        if ((currentState == State.Highscore || currentState == State.Random) && data.Count == 0)
            EmptyText.gameObject.SetActive(true);
        else
            EmptyText.gameObject.SetActive(false);
        paginationIEnabled = true;
    }

    private void UpdateData(int startValue)
    {
        WellcomeOverlay.SetActive(false);
        currentStartValue = startValue;

        switch (currentState)
        {
            case State.HallOfFame:
                // Asks for 10 items starting at the offset; the extra one tells Setup whether a
                // next page exists.
                service.GetWinnersList(currentStartValue, EntriesPerPage + 1);
                break;
            case State.Highscore:
                service.GetTopList(currentStartValue, EntriesPerPage + 1);
                break;
            case State.Random:
                // Random screenshots take no offset, so paging has no effect on this request.
                service.GetRandomScreenshots();
                break;
        }
    }

    void Update()
    {
        // The countdown is shown only after the welcome overlay has been dismissed.
        if (!WellcomeOverlay.activeInHierarchy)
        {
            // GetNextRestart is read as seconds since 1970-01-01 UTC and is compared with
            // DateTime.UtcNow. Once the restart has passed, the span is negative.
            TimeSpan remainingTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(manager.GetNextRestart) - DateTime.UtcNow;
            // The %%time%% placeholder in the localized text is replaced by the formatted
            // remaining seconds.
            TimerLabel.text = Loca.Get("label_votingremainingtime").Replace("%%time%%", DateUtils.timeSpanString((float) remainingTime.TotalSeconds, true));
        }
        else
            TimerLabel.text = string.Empty;
    }

    private void ClearContent()
    {
        // Created lazily on the first call, which Init makes before any Setup runs.
        if (entries == null)
            entries = new List<Transform>();
        for (int i = 0; i < entries.Count; i++)
            Destroy(entries[i].gameObject);

        entries.Clear();
    }
}

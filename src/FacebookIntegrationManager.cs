/*
 * Runs the game's Facebook flows: a page like offered on level-ups, and a screenshot share tied to
 * the "socialscreenshots" task type. Both paths set currentState and call FB.Init. OnInitComplete
 * then logs in with publish permission, and HandleLoginResult picks the SocialService call by that
 * state. Server replies come back through the OnComplete events subscribed in InitializeSelf. A
 * like stores a PlayerPrefs flag that stops further like popups, and a successful upload credits
 * the task reward locally and later re-fetches the balance. The screenshot travels as a base64
 * string from the overlay into encodedScreenshot, then to the share popup and the upload.
 */
using Facebook.Unity;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Actions;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;

public class FacebookIntegrationManager : InitializableService, IScreenshotReciver, ITaskHandler
{
    /// <summary>
    /// PlayerPrefs key that holds 1 once a page like has completed; ShowLike skips the popup while
    /// it is set.
    /// </summary>
    private const string PlayerPrefsDisableLikeKey = "ZooM_DisableFBLike";
    /// <summary>
    /// Tells which flow the pending login serves. It is set before FB.Init so HandleLoginResult can
    /// branch on it after the asynchronous init and login. None, set in the constructor, makes a
    /// login result do nothing.
    /// </summary>
    private FacebookIntegrationManager.State currentState;
    /// <summary>
    /// Base64 image from ReciveScreenshot, shown in the share popup and uploaded together with its
    /// hash.
    /// </summary>
    private string encodedScreenshot;
    private SocialService socialService;
    private TaskService taskService;
    public override InitPriority Priority
    {
        get
        {
            return (InitPriority)4;
        }
    }
    /// <summary>
    /// Written by FacebookSharePopup before SendScreenshot and read only when the upload is sent.
    /// </summary>
    public string ShareText { private get; set; }

    public FacebookIntegrationManager(IMessageBus messageBus) : base(messageBus)
    {
        // Registering here makes CreateTask and CreateTaskAction reachable through the task
        // factory from construction on.
        ServiceLocator.Instance.GetService<ITaskFactory>().RegisterTaskHandler(this);
        this.currentState = FacebookIntegrationManager.State.None;
    }

    public void CreateImageProvider(ITask iTask, string taskType, string[] param)
    {
    }

    /// <summary>
    /// Returns a Task only for "socialscreenshots", built from target and startProgress with zero
    /// as its second argument. startCount and param are not used, and any other type gives null.
    /// </summary>
    public ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target)
    {
        ITask result = null;
        if (taskType.Equals("socialscreenshots"))
        {
            result = new global::GalsaNia.Quatatia.Modules.Tasks.Task(target, 0f, startProgress);
        }
        return result;
    }

    /// <summary>
    /// For "socialscreenshots" this opens the screenshot overlay as a side effect; it returns null
    /// in every case, so no action object is handed back.
    /// </summary>
    public ITaskAction CreateTaskAction(string taskType, string[] param)
    {
        if (taskType.Equals("socialscreenshots"))
        {
            this.TakeScreenshot();
        }
        return null;
    }

    public void FacebookLike()
    {
        // FacebookLike and SendScreenshot differ only in the state they set; the callbacks then
        // run OnInitComplete and HandleLoginResult.
        this.currentState = FacebookIntegrationManager.State.Like;
        FB.Init(new InitDelegate(this.OnInitComplete), null, null);
    }

    public void SendScreenshot()
    {
        this.currentState = FacebookIntegrationManager.State.Share;
        FB.Init(new InitDelegate(this.OnInitComplete), null, null);
    }

    private void ShowLike()
    {
        // Shows the popup unless the flag is stored as exactly 1.
        if (!PlayerPrefs.HasKey(PlayerPrefsDisableLikeKey) || PlayerPrefs.GetInt(PlayerPrefsDisableLikeKey) != 1)
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(FacebookLikePopup), new NotificationButton[]
			{
				new NotificationButton(Loca.Get("alert_button_ok"), null, string.Empty)
			}, new StandardNotificationData())));
        }
    }

    public void TakeScreenshot()
    {
        // The overlay calls back into ReciveScreenshot and ScreenshotVisualEffectsDone through
        // IScreenshotReciver.
        ScreenshotOverlay.Instance.Show(this);
    }

    public void ReciveScreenshot(string base64)
    {
        this.encodedScreenshot = base64;
    }

    public void ScreenshotVisualEffectsDone()
    {
        // The popup gets whatever encodedScreenshot holds now, so ReciveScreenshot has to have run
        // first for it to show an image.
        ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(FacebookSharePopup), new NotificationButton[]
		{
			new NotificationButton(string.Empty, null, string.Empty)
		}, new StandardNotificationData
		{
			Content = this.encodedScreenshot
		})));
    }

    protected override void DeInitializeSelf()
    {
        // Swallows any exception, for example a null socialService when InitializeSelf never ran,
        // so shutdown carries on.
        try
        {
            this.socialService.uploadFacebookScreenshot.OnComplete -= new Action<Newtonsoft.Json.Linq.JToken>(this.UploadFacebookScreenshotOnComplete);
            this.socialService.likeFacebookPage.OnComplete -= new Action<Newtonsoft.Json.Linq.JToken>(this.LikeFacebookPageOnComplete);
        }
        catch (Exception)
        {
        }
    }

    protected override void InitializeSelf()
    {
        this.socialService = ServiceLocator.Instance.GetService<SocialService>();
        this.taskService = ServiceLocator.Instance.GetService<TaskService>();
        // Subscribed here and removed in DeInitializeSelf, so a matched init and deinit leave no
        // handler behind.
        this.socialService.uploadFacebookScreenshot.OnComplete += new Action<Newtonsoft.Json.Linq.JToken>(this.UploadFacebookScreenshotOnComplete);
        this.socialService.likeFacebookPage.OnComplete += new Action<Newtonsoft.Json.Linq.JToken>(this.LikeFacebookPageOnComplete);
        // The subscription is registered for cleanup, so the level-up handler is removed along
        // with the service.
        base.AddSubscribtionForCleanup(this._bus.Subscribe<LevelUp>(new Action<LevelUp>(this.OnLevelUp)));
    }

    private void OnLevelUp(LevelUp obj)
    {
        // No like prompt unless the constant exists and the new level reaches it.
        if (!GalsaNia.Quatatia.Services.Const.Has("facebook_like_min_level") || obj.NewLevel.Level < GalsaNia.Quatatia.Services.Const.Get("facebook_like_min_level"))
        {
            return;
        }
        // Past that, only odd levels prompt: with a minimum of 10, levels 11 and 13 show the popup
        // and level 12 does not.
        if (obj.NewLevel.Level % 2 != 0)
        {
            this.ShowLike();
        }
    }

    private void HandleLoginResult(global::Facebook.Unity.IResult result)
    {
        if (result == null)
        {
            return;
        }
        // Error, then cancellation, then an empty raw result are checked in that order; only the
        // error case shows anything.
        if (!string.IsNullOrEmpty(result.Error))
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
			{
				new NotificationButton(Loca.Get("alert_button_ok"), null, string.Empty)
			}, new StandardNotificationData
			{
				Title = Loca.Get("general_error"),
				Content = Loca.Get("label_facebookerror"),
				Icon = "error"
			})));
        }
        else
        {
            if (result.Cancelled)
            {
                return;
            }
            if (!string.IsNullOrEmpty(result.RawResult))
            {
                global::Facebook.Unity.LoginResult loginResult = result as global::Facebook.Unity.LoginResult;
                // The access token from this login authorizes the server call chosen by
                // currentState; with None, neither call is made.
                switch (this.currentState)
                {
                    case FacebookIntegrationManager.State.Share:
                        // The hash is computed from the same encoded string that is sent.
                        this.socialService.UploadFacebookScreenshot(loginResult.AccessToken.TokenString, this.encodedScreenshot, this.ShareText, ScreenshotUtil.GetHash(this.encodedScreenshot));
                        break;
                    case FacebookIntegrationManager.State.Like:
                        this.socialService.LikeFacebookPage(loginResult.AccessToken.TokenString);
                        break;
                }
            }
        }
    }

    private void LikeFacebookPageOnComplete(Newtonsoft.Json.Linq.JToken response)
    {
        // Sets the flag whatever the response holds, so the like popup is not offered again from
        // this PlayerPrefs store.
        PlayerPrefs.SetInt(PlayerPrefsDisableLikeKey, 1);
    }

    private void OnInitComplete()
    {
        // Asks for the publish_actions permission, and the login result goes to HandleLoginResult.
        FB.LogInWithPublishPermissions(new List<string>
		{
			"publish_actions"
		}, new FacebookDelegate<ILoginResult>(this.HandleLoginResult));
    }

    private void UploadFacebookScreenshotOnComplete(Newtonsoft.Json.Linq.JToken response)
    {
        // Reads the boolean "result" field. A failed upload skips the reward and the popup but
        // still schedules the balance refresh.
        bool success = (bool)response["result"];
        if (success)
        {
            // The reward is a "type:amount" string. For example, "premium:50" splits to
            // ["premium","50"] and adds 50 to the premium balance, and "ingame:200" adds 200 to
            // the default currency. Any other type leaves the balance unchanged and the reward
            // text empty.
            string[] rewardArg = ServiceLocator.Instance.GetService<IMiniTaskManager>().GetTask(56).Reward.Split(new char[]
			{
				':'
			});
            string rewardText = string.Empty;
            IBalanceProvider service = ServiceLocator.Instance.GetService<IBalanceProvider>();
            string rewardType;
            if ((rewardType = rewardArg[0]) != null)
            {
                if (!(rewardType == "premium"))
                {
                    if (rewardType == "ingame")
                    {
                        rewardText = Loca.Get("label_ingame_amount").Replace("%%amount%%", rewardArg[1]);
                        // The local balance is raised right away; int.Parse throws if the amount
                        // part is not a number.
                        service.Balance.UpdateBalance(Currency.Default, service.Balance.GetBalance(Currency.Default) + int.Parse(rewardArg[1]));
                    }
                }
                else
                {
                    rewardText = Loca.Get("label_premium_amount").Replace("%%amount%%", rewardArg[1]);
                    service.Balance.UpdateBalance(Currency.Premium, service.Balance.GetBalance(Currency.Premium) + int.Parse(rewardArg[1]));
                }
            }
            // Reloads tasks and progress from the server so the completed share is reflected.
            this.taskService.GetUserTasksAndProgress();
            ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
			{
				new NotificationButton(Loca.Get("alert_button_ok"), null, string.Empty)
			}, new StandardNotificationData
			{
				Title = Loca.Get("title_taskcomplete"),
				Content = Loca.Get("label_sharegotreward").Replace("%%reward%%", rewardText),
				Icon = "icon_diamond"
			})));
        }
        // Started on Bootstrap.Instance, which hosts the coroutine.
        Bootstrap.Instance.StartCoroutine(this.AssyncUpdateBalance());
    }

    private IEnumerator AssyncUpdateBalance()
    {
        // Waits 10 seconds, then asks the server for the balance.
        yield return new WaitForSeconds(10f);
        ServiceLocator.Instance.GetService<UserService>().GetBalance();
        yield break;
    }

    private enum State
    {
        Share,
        Like,
        None
    }
}

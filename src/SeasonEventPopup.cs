/*
 * Fills a season-event notification popup from SeasonEventNotificationData. ProcessData stores the
 * data and derives an end date from a seconds delta. It then fills the localized labels, starts
 * coroutines that request the decoration images, sets the currency icons, configures the fixed
 * reward view models and finally sets the progress bar. Each loaded texture is cached in a field,
 * so a later ProcessData on the same instance reuses it instead of requesting it again. Subclasses
 * replace ProcessData, CalculateProgressBarValue, SetupRewards and OpenShop, and rely on the
 * protected fields filled here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventPopup : AbstractNotification<SeasonEventNotificationData>
{
    public List<Sprite> BoosterImageTextures;

    public UITexture CurrencyTexture;
    
    public UITexture LowerBackgroundTexture;
    public UITexture LowerLeftDecoImageTexture;
    public UITexture LowerRightDecoImageTexture;
    
    public UIProgressBar ProgressBar;
    public UILabel RemainingTimeLabel;
    
    public List<SeasonEventRewardViewModel> RewardViewModels;
    public UILabel TextLabel1;
    public UILabel TextLabel2;
    public UILabel TextLabel3;
    
    public UILabel TitleLabel;

    public UITexture UpperLeftDecoImageTexture;
    public UITexture LowerCurrencyIconTexture;
    public UILabel LowerCurrencyLabel;

    /// <summary>
    /// Bar position of each reward boundary. Entry i is where step i starts and entry i+1 is where
    /// it ends. The interpolation below reads both entries, so the list needs one more entry than
    /// the highest step index reached.
    /// </summary>
    protected readonly List<float> progressBarRewardOffsets = new List<float>()
    {
        0f,
        0.08f,
        0.28f,
        0.48f,
        0.78f,
        1f,
    };

    protected Texture2D backgroundTexture;

    protected DateTime endDate;

    protected Texture2D lowerLeftDecoTexture;
    protected Texture2D lowerRightDecoTexture;

    protected SeasonEventNotificationData notificationData;

    private Texture2D upperLeftDecoTexture;

    /// <summary>
    /// Buttons passed in by the notification config are dropped; the popup's own handlers such as
    /// OpenShop and OnClose act instead.
    /// </summary>
    public override void AddButtons(IEnumerable<NotificationButton> buttons)
    {
    }

    public void OnClose()
    {
        Close();

        Manager.CloseCurrentPopup();
    }

    /// <summary>
    /// Closes the popup first, then publishes a Navigate message that shows the shop filtered to
    /// buildings and decorations, combined as flags.
    /// </summary>
    public virtual void OpenShop()
    {
        OnClose();
        var action = new ShopWindowAction
        {
            Filter = new CardFilter(CardType.Building | CardType.Decoration, 32),
        };
        var message = new Navigate(this, typeof (ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true);
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(message);
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void ProcessData(SeasonEventNotificationData data)
    {
        notificationData = data;
        // Local clock plus the server delta in seconds. For example, a delta of 86400 gives this
        // time tomorrow. Text 3 shows this as a date.
        endDate = DateTime.Now.AddSeconds(data.EndTimeDelta);

        TitleLabel.text = Loca.Get(notificationData.Title);
        TextLabel1.text = Loca.Get(notificationData.TextString1);
        TextLabel2.text = Loca.Get(notificationData.TextString2);
        TextLabel3.text = Loca.Get(notificationData.TextString3).Replace("%%endDate%%", DateUtils.DateOnlyString(endDate));

        RemainingTimeLabel.text = DateUtils.FormatDeltaDaysString(notificationData.EndTimeDelta);


        LowerCurrencyLabel.text = StringUtils.FormatNumber(notificationData.CurrencyProgress);

        // Each coroutine runs up to its first yield at once, so the image request or cached
        // assignment happens here. Freshly requested textures arrive later through the callbacks.
        StartCoroutine(LoadBackground());
        StartCoroutine(LoadUpperLeftDeco());
        StartCoroutine(LoadLowerLeftDeco());
        StartCoroutine(LoadLowerRightDeco());

        CurrencyTexture.mainTexture = ServiceLocator.Instance.GetService<SeasonEventManager>().CurrencySprite;
        LowerCurrencyIconTexture.mainTexture = ServiceLocator.Instance.GetService<SeasonEventManager>().CurrencySprite;
        SetupRewards();
        ProgressBar.value = CalculateProgressBarValue();
    }

    /// <summary>
    /// Finds the first reward whose target is not yet reached and interpolates within that step.
    /// Rewards must be in ascending target order. Example: targets 100, 300 and 600 with progress
    /// 200 give step 1, a step size of 200 and 100 into it, so 0.5. The value is then 0.08 + 0.5 ×
    /// (0.28 − 0.08) = 0.18.
    /// </summary>
    protected virtual float CalculateProgressBarValue ()
	{
		var value = 0f;
		// Starts at Count, meaning every target is reached, unless the loop finds an unreached
		// one.
		var targetViewModel = notificationData.Rewards.Count;
		for (var i = 0; i < notificationData.Rewards.Count; i++)
		{
			if (notificationData.CurrencyProgress >= notificationData.Rewards[i].Target)
			    continue;

		    targetViewModel = i;
		    break;
		}

	    // Compares against the number of view models rather than rewards, so passing the last
	    // shown reward fills the bar completely.
	    if (targetViewModel < RewardViewModels.Count)
	    {
	        //Calculate progressbar value
			var rewardTargetValue = notificationData.Rewards[targetViewModel].Target - (targetViewModel > 0 ? notificationData.Rewards[targetViewModel - 1].Target : 0);
			var progress = (notificationData.CurrencyProgress - (targetViewModel > 0 ? notificationData.Rewards[targetViewModel - 1].Target : 0));

			var progressinRewardPercent = progress / (float)rewardTargetValue;

	        value = progressBarRewardOffsets[targetViewModel] + progressinRewardPercent * (progressBarRewardOffsets[targetViewModel + 1] - progressBarRewardOffsets[targetViewModel]);
	    }
	    else
		{
		    value = 1f;
		}

		return Mathf.Clamp01(value);
	}

    /// <summary>
    /// If the texture is cached, it is shown at once. Otherwise the ImageLoader is asked for it,
    /// and the callback both shows and caches it. The three decoration loaders below follow the
    /// same pattern.
    /// </summary>
    protected IEnumerator LoadBackground()
    {
        if (backgroundTexture == null)
        {
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.BackgroundUrl, LoadBackgroundCallback);
        }
        else
        {
            LowerBackgroundTexture.mainTexture = backgroundTexture;
        }
        yield return null;
    }

    /// <summary>
    /// Caching here lets a later LoadBackground skip the request.
    /// </summary>
    protected void LoadBackgroundCallback(Texture2D callbackTexture)
    {
        backgroundTexture = callbackTexture;
        LowerBackgroundTexture.mainTexture = backgroundTexture;
    }

    protected IEnumerator LoadLowerLeftDeco()
    {
        if (lowerLeftDecoTexture == null)
        {
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.LowerLeftDecoUrl, LoadLowerLeftDecoCallback);
        }
        else
        {
            LowerLeftDecoImageTexture.mainTexture = lowerLeftDecoTexture;
        }
        yield return null;
    }

    protected void LoadLowerLeftDecoCallback(Texture2D callbackTexture)
    {
        lowerLeftDecoTexture = callbackTexture;
        LowerLeftDecoImageTexture.mainTexture = lowerLeftDecoTexture;
    }

    protected IEnumerator LoadLowerRightDeco()
    {
        if (lowerRightDecoTexture == null)
        {
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.LowerRightDecoUrl, LoadLowerRightDecoCallback);
        }
        else
        {
            LowerRightDecoImageTexture.mainTexture = lowerRightDecoTexture;
        }
        yield return null;
    }

    protected void LoadLowerRightDecoCallback(Texture2D callbackTexture)
    {
        lowerRightDecoTexture = callbackTexture;
        LowerRightDecoImageTexture.mainTexture = lowerRightDecoTexture;
    }

    protected IEnumerator LoadUpperLeftDeco()
    {
        if (upperLeftDecoTexture == null)
        {
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.UpperLeftDecoUrl, LoadUpperLeftCallback);
        }
        else
        {
            UpperLeftDecoImageTexture.mainTexture = upperLeftDecoTexture;
        }
        yield return null;
    }

    protected void LoadUpperLeftCallback(Texture2D callbackTexture)
    {
        upperLeftDecoTexture = callbackTexture;
        UpperLeftDecoImageTexture.mainTexture = upperLeftDecoTexture;
    }

    /// <summary>
    /// Pairs view model i with reward i, so Rewards needs at least as many entries as
    /// RewardViewModels.
    /// </summary>
    protected virtual void SetupRewards()
	{
		for (var i = 0; i < RewardViewModels.Count; i++)
	    {
	        RewardViewModels[i].Setup(notificationData.Rewards[i], notificationData.CurrencyProgress, this);
	    }
	}
}

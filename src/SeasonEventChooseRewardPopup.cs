/*
 * Shows a season-event popup where the player picks one reward and redeems it with event currency.
 * ProcessData refreshes the progress from SeasonEventManager and starts SetupContent, which fills
 * the texts, loads three decoration images and rebuilds one entry per reward under the grid.
 * OnChooseReward stores the selection, updates the lower text and enables the redeem button.
 * OnRedeemReward then either redeems and closes, or switches to a warning popup whose dismissal
 * reopens the season event popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventChooseRewardPopup : AbstractNotification<SeasonEventNotificationData>
{
	public List<Sprite> BoosterImageTextures;
	private VOSeasonEventReward choosenReward;
	/// <summary>
	/// Holds the entries from the last SetupContent run, which the next run destroys and clears so
	/// repeated setups don't pile up entries.
	/// </summary>
	private List<GameObject> contentList;
	public UIGrid ContentParent;
	public UITexture LowerLeftDecoImageTexture;
	protected Texture2D lowerLeftDecoTexture;
	public UITexture LowerRightDecoImageTexture;
	protected Texture2D lowerRightDecoTexture;
	public UILabel LowerTextLabel;
	private SeasonEventNotificationData notificationData;
	public UIButton RedeemButton;
	public GameObject RewardPrefab;
	public UILabel TitleLabel;
	public UITexture UpperLeftDecoImageTexture;
	private Texture2D upperLeftDecoTexture;
	public UILabel UpperTextLabel;

	protected override void ProcessData(SeasonEventNotificationData data)
	{
		notificationData = data;
		// Replaces the progress carried in the data with the current event progress, so the texts
		// and the affordability checks use the live value.
		notificationData.CurrencyProgress = ServiceLocator.Instance.GetService<SeasonEventManager>().GetEvent.Progress;
		StartCoroutine(SetupContent());
	}

	private IEnumerator SetupContent()
	{
		// Stays disabled until OnChooseReward enables it, so redeeming through the button always
		// has a chosen reward.
		RedeemButton.isEnabled = false;
		TitleLabel.text = TitleLabel.text = Loca.Get(notificationData.Title);
		UpperTextLabel.text = Loca.Get("label_seasonalevent_choose_upper").Replace("%%amount%%", notificationData.CurrencyProgress.ToString()).Replace("%%currency%%", Loca.Get(notificationData.Event.Currency));
		LowerTextLabel.text = Loca.Get("label_seasonalevent_choose_lower").Replace("%%amount%%", notificationData.CurrencyProgress.ToString()).Replace("%%currency%%", Loca.Get(notificationData.Event.Currency));
		LoadLowerLeftDeco();
		LoadLowerRightDeco();
		LoadUpperLeftDeco();
		if (contentList == null)
		{
			contentList = new List<GameObject>();
		}
		for (int i = 0; i < contentList.Count; i++)
		{
			Destroy(contentList[i]);
		}
		contentList.Clear();
		ContentParent.repositionNow = true;
		// Object.Destroy takes effect at the end of the frame, so waiting lets the old entries
		// leave the grid before new ones are added and laid out.
		for (int j = 0; j < 3; j++)
		{
			yield return new WaitForEndOfFrame();
		}
		for (int k = 0; k < notificationData.Rewards.Count; k++)
		{
			// Each entry is placed under the grid with zero local position and unit scale, and
			// gets its reward, this popup and the notification data.
			GameObject reward = Instantiate(RewardPrefab);
			contentList.Add(reward);
			reward.transform.SetParent(ContentParent.transform);
			reward.transform.localPosition = Vector3.zero;
			reward.transform.localScale = Vector3.one;
			reward.GetComponent<SeasonEventChooseRewardEntry>().Setup(notificationData.Rewards[k], this, notificationData);
		}
		ContentParent.repositionNow = true;
	}

	/// <summary>
	/// Buttons from the notification config are not built; the popup acts only through its own
	/// RedeemButton and public handlers.
	/// </summary>
	public override void AddButtons(IEnumerable<NotificationButton> buttons)
	{
	}

	protected override void AddButton(NotificationButton buttonInfo)
	{
	}

	/// <summary>
	/// Reads choosenReward.Target directly, so OnChooseReward must have run first.
	/// </summary>
	public void OnRedeemReward()
	{
		if (notificationData.CurrencyProgress >= choosenReward.Target)
		{
			ServiceLocator.Instance.GetService<SeasonEventManager>().RedeemReward(choosenReward);
			OnClose();
		}
		else
		{
			// Not enough currency shows a standard error popup with the shortfall, e.g. Target 50
			// and progress 30 give a missing amount of 20, then closes this popup; both the OK
			// button and the popup's close lead to OnCloseWarning.
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[] { new NotificationButton(Loca.Get("alert_button_ok"), OnCloseWarning, string.Empty) }, new StandardNotificationData
			{
				Content = Loca.Get("label_seasonalevent_choose_not_enough_currency").Replace("%%currency%%", Loca.Get(notificationData.Event.Currency)).Replace("%%missing%%", Mathf.Abs(choosenReward.Target - notificationData.CurrencyProgress).ToString()),
				Icon = "error",
				OnClose = OnCloseWarning
			})));
			Manager.CloseCurrentPopup();
		}
	}

	private void OnCloseWarning(INotification notification)
	{
		_serviceLocator.GetService<SeasonEventManager>().OpenPopup();
	}

	public void OnChooseReward(VOSeasonEventReward reward)
	{
		choosenReward = reward;
		for (int i = 0; i < contentList.Count; i++)
		{
			contentList[i].GetComponent<SeasonEventChooseRewardEntry>().SetAsChoosen(reward);
		}
		// An affordable choice makes the lower text show what would remain, e.g. progress 80 and
		// Target 50 give 30; otherwise it shows the shortfall.
		if (choosenReward == null || choosenReward.Target <= notificationData.CurrencyProgress)
		{
			LowerTextLabel.text = Loca.Get("label_seasonalevent_choose_lower").Replace("%%amount%%", (notificationData.CurrencyProgress - choosenReward.Target).ToString()).Replace("%%currency%%", Loca.Get(notificationData.Event.Currency));
		}
		else
		{
			LowerTextLabel.text = Loca.Get("label_seasonalevent_choose_lower_not_enough").Replace("%%currency%%", Loca.Get(notificationData.Event.Currency)).Replace("%%missing%%", Mathf.Abs(choosenReward.Target - notificationData.CurrencyProgress).ToString());
		}
		RedeemButton.isEnabled = true;
	}

	/// <summary>
	/// Closes this notification, has SeasonEventManager open its popup, then closes the current
	/// popup in the manager.
	/// </summary>
	public void OnClose()
	{
		Close();
		_serviceLocator.GetService<SeasonEventManager>().OpenPopup();
		Manager.CloseCurrentPopup();
	}

	/// <summary>
	/// Requests the image from ImageLoader only while the cached texture is empty; the callback
	/// caches and assigns it, so later setups reuse the texture.
	/// </summary>
	protected void LoadLowerLeftDeco()
	{
		if (lowerLeftDecoTexture == null)
		{
			ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.LowerLeftDecoUrl, LoadLowerLeftDecoCallback);
		}
		else
		{
			LowerLeftDecoImageTexture.mainTexture = lowerLeftDecoTexture;
		}
	}

	protected void LoadLowerLeftDecoCallback(Texture2D callbackTexture)
	{
		lowerLeftDecoTexture = callbackTexture;
		LowerLeftDecoImageTexture.mainTexture = lowerLeftDecoTexture;
	}

	protected void LoadLowerRightDeco()
	{
		if (lowerRightDecoTexture == null)
		{
			ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.LowerRightDecoUrl, LoadLowerRightDecoCallback);
		}
		else
		{
			LowerRightDecoImageTexture.mainTexture = lowerRightDecoTexture;
		}
	}

	protected void LoadLowerRightDecoCallback(Texture2D callbackTexture)
	{
		lowerRightDecoTexture = callbackTexture;
		LowerRightDecoImageTexture.mainTexture = lowerRightDecoTexture;
	}

	protected void LoadUpperLeftDeco()
	{
		if (upperLeftDecoTexture == null)
		{
			ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notificationData.UpperLeftDecoUrl, LoadUpperLeftCallback);
		}
		else
		{
			UpperLeftDecoImageTexture.mainTexture = upperLeftDecoTexture;
		}
	}

	protected void LoadUpperLeftCallback(Texture2D callbackTexture)
	{
		upperLeftDecoTexture = callbackTexture;
		UpperLeftDecoImageTexture.mainTexture = upperLeftDecoTexture;
	}
}

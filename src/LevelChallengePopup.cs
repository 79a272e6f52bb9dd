/*
 * Shows the running level challenge. It displays the start and target levels, an evenly spaced
 * mark for each level in between, a reward image, XP text, a progress bar and a countdown.
 * ProcessData builds the view from LevelChallengeManager.CurrentLevelChallenge and subscribes to
 * XpChanged, which OnDestroy releases. Every XpChanged refreshes the bar through SetXp. Update
 * refreshes the timer and closes the popup once time or the remaining XP reaches zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;

using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;

public class LevelChallengePopup : AbstractNotification<StandardNotificationData>
{
	public UILabel BubbleTextLabel;
	public Transform LevelMarkPrefab;
	public UIProgressBar ProgressBar;
	public UILabel StartLevelLabel;
	public UILabel TargetLevelLabel;
	public UILabel TextLabel;
	public UILabel TimerLabel;
	public UILabel XPTextLabel;

	public UITexture RewardImage;

	/// <summary>
	/// Marks created by the last ProcessData run. They are destroyed and cleared at the start of
	/// the next run, so reprocessing does not stack duplicates.
	/// </summary>
	List<Transform> levelMarks;

	LevelChallengeManager manager;
	IUserManager userManager;

	#region Buttons

	public override void AddButtons(IEnumerable<GalsaNia.Quatatia.Modules.Notifications.NotificationButton> buttons)
	{

	}

	public override void CloseInstant()
	{
		if (_onClose != null)
		{
			_onClose(this);
		}
		// The close callback runs before the popup manager closes the current popup.
		Manager.CloseCurrentPopup();
	}

	public void OnClose()
	{
		CloseInstant();
	}

	protected override void AddButton(GalsaNia.Quatatia.Modules.Notifications.NotificationButton buttonInfo)
	{
	}

	#endregion

	#region ImplementedAbstract

	protected override void ProcessData(StandardNotificationData data)
	{
		if (data == null)
		{
			CloseInstant();
			return;
		}

		ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<XpChanged>(OnXpChanged);

		if (levelMarks == null)
		{
			levelMarks = new List<Transform>();
		}
		for (int i = 0; i < levelMarks.Count; i++)
		{
			UnityEngine.GameObject.Destroy(levelMarks[i].gameObject);
		}
		levelMarks.Clear();

		manager = ServiceLocator.Instance.GetService<LevelChallengeManager>();
		userManager = ServiceLocator.Instance.GetService<IUserManager>();

		BubbleTextLabel.text = Loca.Get("level_challenge_bubble_text").Replace("%%level%%", manager.CurrentLevelChallenge.TargetLevel.ToString());
		TextLabel.text = Loca.Get("level_challenge_target_level_text").Replace("%%level%%", manager.CurrentLevelChallenge.TargetLevel.ToString());
		StartLevelLabel.text = manager.CurrentLevelChallenge.StartLevel.ToString();
		TargetLevelLabel.text = manager.CurrentLevelChallenge.TargetLevel.ToString();

		// One mark per level strictly between start and target: start 5 and target 8 give 2 marks,
		// labelled 6 and 7.
		int size = manager.CurrentLevelChallenge.TargetLevel - manager.CurrentLevelChallenge.StartLevel - 1;
		for (int i = 0; i < size; i++)
		{
			Transform s = (Transform)UnityEngine.Object.Instantiate(LevelMarkPrefab);
			s.GetComponentInChildren<UILabel>().text = (manager.CurrentLevelChallenge.StartLevel + i + 1).ToString();
			levelMarks.Add(s);
			s.parent = ProgressBar.transform;
			s.localScale = new Vector3(1, 1, 1);

			int offset = 5;
			// Integer math spreads the marks across the bar background with a 5-unit nudge. For
			// width 200 and size 2, the slot is 200/3 = 66, so the marks land at x = -100+66+5 =
			// -29 and -100+132+5 = 37.
			int x = (-(ProgressBar.backgroundWidget.width / 2)) + ((ProgressBar.backgroundWidget.width / (size + 1)) * (i + 1)) + offset;
			s.localPosition = new Vector3(x, 0);
		}

		string m;
		// The reward image URL is built from the challenge id under the CDN base. The texture is
		// assigned when the loader calls back.
		m = Bootstrap.CdnUrl + string.Concat("images/levelchallenge/", manager.CurrentLevelChallenge.Id, ".png");
		ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(m, LoadRewardImageCallback);

		SetXp();
	}

	void OnDestroy()
	{
		ServiceLocator.Instance.GetService<IMessageBus>().Unsubscribe<XpChanged>(OnXpChanged);
	}

	void LoadRewardImageCallback(Texture2D image)
	{
		RewardImage.mainTexture = image;
	}

	void OnXpChanged(XpChanged obj)
	{
		try
		{
			SetXp();
		}
		catch (Exception e)
		{

		}
	}

	void SetXp()
	{
		XPTextLabel.text = userManager.Level.Xp + " / " + manager.CurrentLevelChallenge.TargetXp;

		int count = manager.CurrentLevelChallenge.TargetLevel - manager.CurrentLevelChallenge.StartLevel - 1;
		// Each level span takes an equal share of the bar. With start 5 and target 8, step is 1/3.
		// At level 6 with XP 150 inside a 100..200 level, val is 0.5, level is 1, and the bar
		// reads 1/3 + 1/6 = 0.5.
		float step = 1 / (float)(count + 1);
		float val = (userManager.Level.Xp - userManager.Level.CurrentLevelXp) / (float)(userManager.Level.NextLevelXp - userManager.Level.CurrentLevelXp);

		int level = userManager.Level.Level - manager.CurrentLevelChallenge.StartLevel;

		ProgressBar.value = Mathf.Clamp01(level * step + step * val);
	}

	void Update()
	{
		// Closes itself when the countdown expires or no XP remains, whichever comes first.
		if (manager.CurrentLevelChallenge != null )
		{
			TimerLabel.text = DateUtils.timeString(manager.CurrentLevelChallenge.RemainingTime);

			if (manager.CurrentLevelChallenge.RemainingTime <= 0 || manager.CurrentLevelChallenge.RemainingXp <= 0)
			{
				CloseInstant();
			}
		}

	}

	#endregion
}

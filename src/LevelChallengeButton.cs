/*
 * A HUD button that is visible while a level challenge is running. It shows the remaining time
 * every frame and opens the challenge popup when clicked.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class LevelChallengeButton : MonoBehaviour, IScrollableButton
{
	public GameObject ButtonGameObject;

	public UILabel TimerLabel;

	private LevelChallengeManager manager;

	public void OnClick()
	{
		ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(LevelChallengePopup), new NotificationButton[1]
		{
			new NotificationButton(Loca.Get("alert_button_ok"))
		}, new StandardNotificationData())));
	}

	private void Start()
	{
		manager = ServiceLocator.Instance.GetService<LevelChallengeManager>();
		// Hidden until Update sees a running challenge.
		ButtonGameObject.SetActive(false);
	}

	private void Update()
	{
		// Visible only while a challenge exists with both remaining time and remaining XP above
		// zero.
		if (manager.CurrentLevelChallenge != null && manager.CurrentLevelChallenge.RemainingTime > 0 && manager.CurrentLevelChallenge.RemainingXp > 0)
		{
			if (!ButtonGameObject.activeInHierarchy)
			{
				ButtonGameObject.SetActive(true);
				// The scroll layout is refreshed only when visibility changes, not every frame.
				ScrollButtonBehaviour.Instance.Refresh();
			}
			TimerLabel.text = DateUtils.timeString(manager.CurrentLevelChallenge.RemainingTime);
		}
		else if (ButtonGameObject.activeInHierarchy)
		{
			ButtonGameObject.SetActive(false);
			ScrollButtonBehaviour.Instance.Refresh();
		}
	}

	public void SetSortingName(string sorting)
	{
		// Keeps the second underscore-separated part, or the whole name if there is no underscore:
		// "20_challenge" with sorting "05" becomes "05_challenge".
		string[] array = base.gameObject.name.Split('_');
		string text = ((array.Length <= 1) ? array[0] : array[1]);
		base.gameObject.name = sorting + "_" + text;
	}

	public bool IsEnabled
	{
		get
		{
			return ButtonGameObject.activeInHierarchy;
		}
		// Assignments are ignored; visibility is driven by Update.
		set
		{
		}
	}

	public int Priority
	{
		get
		{
			return 40;
		}
	}
}

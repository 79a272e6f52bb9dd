/*
 * Holds the current level challenge from the user service. It requests the challenge on start, on
 * game resume and on level up, but only once the user reaches the minimum level constant. The
 * first response opens the challenge popup, once per manager. It also handles backend notification
 * 440 by marking it fetched, granting its rewards and returning the success popup config.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;

public class LevelChallengeManager : InitializableService
{
	private readonly IBackendNotificationManager notificationManager;

	private readonly UserService userService;

	/// <summary>
	/// Becomes false after the first response, so later refreshes never reopen the popup.
	/// </summary>
	private bool openPopup = true;

	public VOLevelChallenge CurrentLevelChallenge { get; private set; }

	public override InitPriority Priority
	{
		get
		{
			return InitPriority.TIMESHIFTED;
		}
	}

	/// <summary>
	/// The challenge is asked for once the game constants (its minimum level) have arrived.
	/// </summary>
	protected override System.Collections.Generic.IEnumerable<IInitializable> Dependencies
	{
		get { return new[] { (IInitializable)ServiceLocator.Instance.GetService<IGameConstants>() }; }
	}

	public LevelChallengeManager(IMessageBus messageBus)
		: base(messageBus)
	{
		userService = ServiceLocator.Instance.GetService<UserService>();
		notificationManager = ServiceLocator.Instance.GetService<IBackendNotificationManager>();
		// Registered in the constructor, so the handler exists before InitializeSelf runs.
		notificationManager.AddNotificationHandler(440, HandleSuccess);
	}

	protected override void DeInitializeSelf()
	{
		try
		{
			userService.getLevelChallenge.OnComplete -= GetLevelChallengeOnComplete;
			Bootstrap.Instance.OnResumeGame -= OnResumeGame;
		}
		catch (Exception)
		{
		}
	}

	protected override void InitializeSelf()
	{
		Bootstrap.Instance.OnResumeGame += OnResumeGame;
		userService.getLevelChallenge.OnComplete += GetLevelChallengeOnComplete;
		AddSubscribtionForCleanup(_bus.Subscribe<LevelUp>(OnLevelUp));
		GetLevelChallenge();
	}

	private void OnResumeGame(object sender, EventArgs eventArgs)
	{
		GetLevelChallenge();
	}

	private void OnLevelUp(LevelUp obj)
	{
		GetLevelChallenge();
	}

	private void GetLevelChallenge()
	{
		GalsaNia.Quatatia.Services.IGameConstants service = ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Services.IGameConstants>();
		// With a minimum of 10, a level-9 user sends no request and keeps the old challenge; at
		// level 10 it is cleared and requested.
		if (service.HasConstant("level_challenge_min_level") && service.GetNumber("level_challenge_min_level") <= ServiceLocator.Instance.GetService<IUserManager>().Level.Level)
		{
			// Cleared so the challenge button hides until the new response arrives.
			CurrentLevelChallenge = null;
			userService.GetLevelChallenge();
		}
	}

	private void GetLevelChallengeOnComplete(VOLevelChallenge response)
	{
		// Set first: the popup reads the challenge when it opens.
		CurrentLevelChallenge = response;
		if (openPopup)
		{
			openPopup = false;
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(LevelChallengePopup), new NotificationButton[1]
			{
				new NotificationButton(Loca.Get("alert_button_ok"))
			}, new StandardNotificationData())));
		}
	}

	private NotificationConfig HandleSuccess(VOBackendNotification notification)
	{
		// The notification is marked fetched before its "rewards" parameter is granted.
		ServiceLocator.Instance.GetService<IBackendNotificationManager>().SetNotificationFetched(notification.Id);
		ServiceLocator.Instance.GetService<IRewardManager>().GrantRewardsFromJson(notification.Params["rewards"]);
		StandardNotificationData standardNotificationData = new StandardNotificationData();
		// The challenge id is passed to the success popup as its content text.
		standardNotificationData.Content = notification.Params["challengeId"].ToString();
		StandardNotificationData data = standardNotificationData;
		return new NotificationConfig(typeof(LevelChallengeSuccessPopup), new NotificationButton[1]
		{
			new NotificationButton(Loca.Get(string.Empty))
		}, data);
	}
}

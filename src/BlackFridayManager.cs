/*
 * Keeps the current sale and pushes it to the HUD button. The sale is fetched through
 * SeasonEventService at initialisation, on game resume, and once when the payout time passes, and
 * only when the player's level meets the "blackfriday_min_level" constant. Each fetch result
 * replaces the stored sale, sets the payout deadline and calls BlackFridayButton.Setup. Decreases
 * in the premium balance are added to the sale's Amount. A backend notification handler turns
 * credit notifications into the credit popup, and OpenInfoPopup chooses between two info popups.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.DataTransfer;
using UnityEngine;

public class BlackFridayManager : InitializableService
{
    private readonly IMessageBus bus;
    private readonly SeasonEventService service;

    /// <summary>
    /// Set only by the fetch callback; until then OnBalanceChanged ignores spending.
    /// </summary>
    private VOBlackFriday blackFriday;
    /// <summary>
    /// Absolute realtimeSinceStartup deadline for the payout; payoutStarted stops OnGameTick from
    /// acting on it more than once.
    /// </summary>
    private float payoutStartTimer;
    private bool payoutStarted;
    /// <summary>
    /// -1 means no balance has been seen yet, so the first BalanceChanged message only records a
    /// baseline.
    /// </summary>
    private int oldPlayerCoins;

    public BlackFridayManager(IMessageBus messageBus) : base(messageBus)
    {
        bus = messageBus;
        // Subscribed here, so every GetShopDayEvent result, whoever asked for it, lands in
        // GetCurrentBlackFridayOnComplete.
        service = ServiceLocator.Instance.GetService<SeasonEventService>();
        service.getShopDayEvent.OnComplete += GetCurrentBlackFridayOnComplete;
        AddSubscribtionForCleanup(messageBus.Subscribe<GameTickMessage>(OnGameTick));
        var serviceLocator = ServiceLocator.Instance;
        var serviceBus = serviceLocator.GetService<IMessageBus>();
        serviceBus.Subscribe<BalanceChanged>(OnBalanceChanged);
        var notificationManager = ServiceLocator.Instance.GetService<IBackendNotificationManager>();
        // Notifications registered under 236 are turned into the credit popup by
        // OnBlackFridayFinished.
        notificationManager.AddNotificationHandler(236, OnBlackFridayFinished);
        oldPlayerCoins = -1;
        payoutStartTimer = 0;
        payoutStarted = false;
    }

    public override InitPriority Priority
    {
        get { return InitPriority.BLACK_FRIDAY_MANAGER; }
    }

    /// <summary>
    /// The sale is asked for once the game constants (its minimum level) have arrived.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<IInitializable> Dependencies
    {
        get { return new[] { (IInitializable)ServiceLocator.Instance.GetService<IGameConstants>() }; }
    }

    public void OpenInfoPopup(float remainingTime, bool hastStarted)
    {
        // Writes the button's remaining time back as whole seconds, for example 119.6 becomes 120.
        // Once the sale has started, StartDeltaTime is zeroed so the popup takes its running-sale
        // branch.
        if (!hastStarted)
        {
            blackFriday.StartDeltaTime = Mathf.RoundToInt(remainingTime);
        }
        else
        {
            blackFriday.StartDeltaTime = 0;
            blackFriday.EndDeltaTime = Mathf.RoundToInt(remainingTime);
        }

        // More than one payback tier opens SaleNotification; one tier or none opens
        // BlackFridayNotification.
        if (blackFriday.Payback.Count > 1)
        {
            bus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof(SaleNotification), new NotificationButton[] {},
                    new BlackFridayNotificationData() {BlackFriday = blackFriday})));
        }
        else
        {
            bus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof(BlackFridayNotification), new NotificationButton[] {},
                    new BlackFridayNotificationData() {BlackFriday = blackFriday})));
        }
    }

    protected override void DeInitializeSelf()
    {
        // Any exception while unsubscribing is swallowed so deinitialisation goes on.
        try
        {
            Bootstrap.Instance.OnResumeGame -= OnResumeGame;
        }
        catch (System.Exception)
        {
        }
    }

    protected override void InitializeSelf()
    {
        GetCurrentBlackFriday();
        Bootstrap.Instance.OnResumeGame += OnResumeGame;
    }
    
    private void OnResumeGame(object sender, System.EventArgs eventArgs)
    {
        GetCurrentBlackFriday();
    }

    private void OnGameTick(GameTickMessage gameTickMessage)
    {
        // Before any result the deadline is 0, so the first tick already finds it passed and runs
        // the branch once.
        var seconds = payoutStartTimer - Time.realtimeSinceStartup;

        // After the payout time the sale, the notifications and the balance are requested again;
        // the credit popup can then arrive through the handler registered under 236.
        if (seconds < 0 && !payoutStarted)
        {
            GetCurrentBlackFriday();
            ServiceLocator.Instance.GetService<UserService>().GetNotifications();
            ServiceLocator.Instance.GetService<UserService>().GetBalance();
            payoutStarted = true;
        }
    }

    public void GetCurrentBlackFriday()
    {
        // Without the constant, or below that level, nothing is fetched and the button keeps its
        // last state.
        if (ServiceLocator.Instance.GetService<IGameConstants>().HasConstant("blackfriday_min_level") && ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Level >= ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("blackfriday_min_level"))
        {
            service.GetShopDayEvent();
        }
    }

    private void GetCurrentBlackFridayOnComplete(VOBlackFriday result)
    {
        blackFriday = result;
        // For example, StartPayDeltaTime 7200 at a clock of 100 sets the deadline to 7300. A value
        // of 0 or less marks the payout as already started, so OnGameTick does not refetch.
        payoutStartTimer = blackFriday.StartPayDeltaTime + Time.realtimeSinceStartup;
        BlackFridayButton.Instance.Setup(blackFriday);
        payoutStarted = blackFriday.StartPayDeltaTime <= 0;
    }

    private void OnBalanceChanged(BalanceChanged changedBalance)
    {
        if (blackFriday != null)
        {
            // Only decreases count. For example, a balance going from 500 to 420 adds 80 to Amount
            // and refreshes the button; an increase only moves the baseline.
            if (oldPlayerCoins >= 0)
            {
                if (changedBalance.NewBalance.GetBalance(GalsaNia.Quatatia.Payment.Currency.Premium) < oldPlayerCoins)
                {
                    int walletDealta = oldPlayerCoins - changedBalance.NewBalance.GetBalance(GalsaNia.Quatatia.Payment.Currency.Premium);
                    blackFriday.Amount += walletDealta;

                    BlackFridayButton.Instance.Setup(blackFriday);
                }
            }
        }

        // The baseline is updated on every message, even before a sale exists.
        oldPlayerCoins = changedBalance.NewBalance.GetBalance(GalsaNia.Quatatia.Payment.Currency.Premium);
    }

    private NotificationConfig OnBlackFridayFinished(VOBackendNotification notification)
    {
        // Both Id and NotificationId take the notification's id, and int.Parse throws if "amount"
        // is not an integer.
        var data = new BlackFridayCreditNotificationData()
        {
            NotificationId = notification.Id,
            Amount = int.Parse(notification.Params["amount"].ToString()),
            Type = notification.Params["type"].ToString(),
            Id = notification.Id,
            Priority = PopupPriority.PRIORITY_EXTERNAL,
        };

        return new NotificationConfig(typeof(BlackFridayCreditNotification), new NotificationButton[0], data);
    }
}

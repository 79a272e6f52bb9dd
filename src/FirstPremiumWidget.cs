using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;

/// <summary>
/// Gui component for the Offer Gui Itme.
/// </summary>
public class FirstPremiumWidget : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently woken widget wins.
    /// </summary>
    public static FirstPremiumWidget Instance;

    public Transform Rabbit;
    public Transform StartPackage;

    /// <summary>
    /// EventBus
    /// </summary>
    private IMessageBus _eventBus;

    /// <summary>
    /// Will be called when the user clicks on the rabbit.
    /// </summary>
    public void onClickRabbit()
    {
        // Uses _eventBus, so it must only be called after Awake.
        _eventBus.Publish(new ShowPopupMessage(this, 
            new NotificationConfig(typeof(FirstPremiumPopup),
                    new NotificationButton[]
                    {
                        new NotificationButton(Loca.Get("alert_button_ok")),
                    },
            new FirstPremiumNotificationData()))
        );
    }

    /// <summary>
    /// Will be called when the user clicks on the starter package.
    /// </summary>
    public void OnClickStarterGift()
    {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
            new NotificationConfig(typeof(BonusActionNotification), 
                new NotificationButton[]
                {
                    new NotificationButton(Loca.Get("alert_button_ok")),
                },
                new BonusActionNotificationData{ Price = 110, ShowInForeignPark = false, Priority = PopupPriority.PRIORITY_USER_INTERACTION, ClickDelegate = OnBuyPremium})));
    }

    /// <summary>
    /// Called when the button is pressed. Will show and call back the payment request to purchase the premium
    /// recharge.
    /// </summary>
    /// <param name="notification">Notification.</param>
    private void OnBuyPremium(INotification notification)
    {
        // The starter package is hidden and the pref set to 1 before the payment screen opens.
        StartPackage.gameObject.SetActive(false);
        // MFZMobile_firstPaymentDone values written here: 0 means an offer with cards is
        // available, 1 means the buy button was pressed, 2 means there is no offer.
        PlayerPrefs.SetInt("MFZMobile_firstPaymentDone", 1);
        
        _eventBus.Publish(new CloseCurrentPopupMessage(this));
        PaymentController.Instance.Open();
    }

    /// <summary>
    /// Sets up the first payment action.
    /// </summary>
    /// <param name="data">Data.</param>
    public void SetupPaymentAction(VOBonusAction data)
    {
        // Only an action with at least one card shows the starter package.
        if (data.Cards.Count > 0)
        {
            StartPackage.gameObject.SetActive(true);
            PlayerPrefs.SetInt("MFZMobile_firstPaymentDone", 0);
        }
        else
        {
            PlayerPrefs.SetInt("MFZMobile_firstPaymentDone", 2);
        }

        // Visibility changed, so the scroll buttons are recomputed.
        ScrollButtonBehaviour.Instance.Refresh();
    }

    void Awake()
    {
        Instance = this;

        // Hidden until SetupPaymentAction reports cards.
        StartPackage.gameObject.SetActive(false);

        IServiceLocator serviceLocator = ServiceLocator.Instance;
        _eventBus = serviceLocator.GetService<IMessageBus>();
        _eventBus.Subscribe<PremiumPaymentSucceededMessage>(OnPremiumPaymentSucceeded);
        _eventBus.Subscribe<SettingsChangedMessage>(OnSettingsChanged);
    }

    /// <summary>
    /// Called when the the premium paymen succeeded.
    /// </summary>
    /// <param name="changedBalance">Changed balance.</param>
    private void OnPremiumPaymentSucceeded(PremiumPaymentSucceededMessage changedBalance)
    {
        // After a premium purchase the whole widget hides, including the rabbit and the package.
        gameObject.SetActive(false);

        ScrollButtonBehaviour.Instance.Refresh();
    }

    /// <summary>
    /// Called when the settings have changed. We check if the premium currency has changed.
    /// </summary>
    /// <param name="settingsMsg">Settings message.</param>
    private void OnSettingsChanged(SettingsChangedMessage settingsMsg)
    {
        // The rabbit is shown only to players who have not yet paid premium.
        if (!settingsMsg.Settings.HasPaidPremium)
        {
            Rabbit.gameObject.SetActive(true);
        }
        else
        {
            Rabbit.gameObject.SetActive(false);
        }
        ScrollButtonBehaviour.Instance.Refresh();
    }
}

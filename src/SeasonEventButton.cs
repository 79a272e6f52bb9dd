/*
 * Drives the season event buttons on the main screen: a plain event button, a buy variant with a
 * card image and timer, and a calendar button. Set switches between the plain and buy variants,
 * and SetCalendar shows or hides the calendar button with its skin icon and day label. Update
 * hides the calendar button when the calendar window ends, counts down the animation pause after a
 * click, and refreshes the buy timer, hiding both event buttons when it runs out. The first
 * instance to wake registers itself as Instance.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventButton : MonoBehaviour
{
    public Transform ButtonTransform;
    public UITexture IconTexture;
    public Transform CalendarButtonTransform;
    public UITexture CalendarIconTexture;

    public Transform BuyButtonTransform;
    public UI2DSprite CardImageSprite;
    public UILabel TimerLabel;
    public UILabel CalendarButtonLabel;

    public Animation ButtonSpriteAnimation;

    private SeasonEventManager manager;
    private bool buyEventActive;
    private bool calendarEventActive;

    /// <summary>
    /// Seconds left before the button animation is turned back on after a click.
    /// </summary>
    private float animationInActiveTimer = 0f;
    /// <summary>
    /// 60 * 60 * 2 = 7200 seconds, so a click pauses the animation for two hours. Because the
    /// countdown uses Time.deltaTime, only time while Update runs is counted.
    /// </summary>
    private readonly float disableAnimationValue = 60 * 60 * 2;

    public static SeasonEventButton Instance { get; private set; }

    public void OnClick()
    {
        animationInActiveTimer = disableAnimationValue;
        ButtonSpriteAnimation.enabled = false;
        ServiceLocator.Instance.GetService<SeasonEventManager>().OpenPopup();
    }


    public void SetCalendar(bool isActive)
    {
        // The manager is fetched lazily here and in Set, so Update's calendar check does nothing
        // until one of them has run.
        if (manager == null) {
            manager = ServiceLocator.Instance.GetService<SeasonEventManager>();
        }

        if (isActive) {
            CalendarButtonTransform.gameObject.SetActive(true);
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(Bootstrap.CdnUrl + "images/calendar/" + manager.CurrentCalendar.Skin + "/button.png",
                                                                        Callback);
            CalendarButtonLabel.text = manager.GetCurrentCalendarDay();
        } else {
            CalendarButtonTransform.gameObject.SetActive(false);
        }

        calendarEventActive = isActive;
    }

    private void Callback(Texture2D texture2D)
    {
        CalendarIconTexture.mainTexture = texture2D;
    }

    public void OnClickCalendar()
    {
         // Opens the calendar popup with a single OK button and empty notification data;
         // CalendarEventPopup reads its calendar from the manager instead.
         ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, 
            new NotificationConfig(typeof(CalendarEventPopup),
                new[]{new NotificationButton(Loca.Get("generic_ok"))},
                                               new StandardNotificationData())));
    }

    public void Set(bool isActive)
    {
        // Cleared first so that the Update timer only runs when this call actually enters buy
        // mode.
        buyEventActive = false;

        if (manager == null) {
            manager = ServiceLocator.Instance.GetService<SeasonEventManager>();
        }

        if (isActive) {
            // Buy mode is chosen whenever the event has at least one buyable card; otherwise the
            // plain button with the manager's sprite is shown.
            if (manager.GetEvent.BuyableCards != null && manager.GetEvent.BuyableCards.Count > 0) {
                ButtonTransform.gameObject.SetActive(false);
                BuyButtonTransform.gameObject.SetActive(true);
                CardImageSprite.sprite2D =
                    ServiceLocator.Instance.GetService<AnimationRepository>().GetImage(
                                                                                       manager.GetEvent.Skin +
                                                                                       "_card").Sprite;
                buyEventActive = true;
            } else {
                ButtonTransform.gameObject.SetActive(true);
                BuyButtonTransform.gameObject.SetActive(false);
                IconTexture.mainTexture =  manager.ButtonSprite;
            }
        } else {
            ButtonTransform.gameObject.SetActive(false);
            BuyButtonTransform.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        // Only the first instance becomes Instance; later ones keep running but are not reachable
        // through it.
        if (Instance == null) {
            Instance = this;
        }
    }

    private void Update()
    {
        if (calendarEventActive && manager != null && manager.CurrentCalendar != null) {
            // The calendar button is hidden once the calendar has ended (ToDelta below 0) or has
            // not started yet (FromDelta above 0).
            if (manager.CurrentCalendar.ToDelta < 0f || manager.CurrentCalendar.FromDelta > 0f)
            {
                SetCalendar(false);
            }
        }

        if (animationInActiveTimer > 0f) {
            animationInActiveTimer -= Time.deltaTime;

            // Re-enables the animation only when the pause expires, without overriding an
            // animation that was enabled by other means.
            if (animationInActiveTimer <= 0f && !ButtonSpriteAnimation.enabled) {
                ButtonSpriteAnimation.enabled = true;
            }
        }

        if (!buyEventActive) {
            return;
        }

       // IntervalDeltaTime is used directly here, as in the buy popup.
       TimerLabel.text = DateUtils.TimeStringWithoutSeconds(manager.GetEvent.BuyableCards[0].IntervalDeltaTime);

        // Set(false) hides both event buttons and clears buyEventActive, so this check stops after
        // the offer ends.
        if (manager.GetEvent.BuyableCards[0].IntervalDeltaTime <= 0)
        {
            Set(false);
        }
    }
}

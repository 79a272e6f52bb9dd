/*
 * Reports sessions and in-game events to Tune. Track initializes the SDK and measures a session,
 * and TrackEvent maps Events values to Tune event names. ResumeFromBackground measures a new
 * session. Every method swallows exceptions, so tracking failures never reach the game.
 */
using System;

using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User;

using TuneSDK;

using UnityEngine;
using UnityEngine.Purchasing;

public class MobileAppTrackingManager : MonoBehaviour
{
    private const string AdvertiserId = "YOUR_ADVERTISER_ID";
    private const string ConversionKey = "YOUR_CONVERSION_KEY";

    public enum Events
    {
        LevelUp = 0,
        Payment,
        TutorialDone,
    }

    public static void Track(bool userExist = false)
    {
        try
        {
            Tune.Init(AdvertiserId, ConversionKey);
            // The PlayerPrefs flag limits SetExistingUser to the first Track call on this device.
            if (!PlayerPrefs.HasKey("trackedByMAT"))
            {
                if (userExist)
                {
                    Tune.SetExistingUser(true);
                }

                PlayerPrefs.SetInt("trackedByMAT", 1);
            }

            if (Debug.isDebugBuild)
            {
                Debug.Log("MAT Debug Start");
                Tune.SetDebugMode(true);
            }
            else
            {
                Tune.SetDebugMode(false);
            }

            // Throws when there is no user; the catch then skips MeasureSession.
            Tune.SetUserId(ServiceLocator.Instance.GetService<IUserManager>().User.Id.ToString());
            Tune.MeasureSession();
        }
        catch (Exception)
        {
            // do nothing
        }
    }

    public static void TrackEvent(Events eventName, params object[] args)
    {
        try
        {
            TuneEvent gameEvent;

            gameEvent = new TuneEvent();

            switch (eventName)
            {
                case Events.LevelUp:
                    gameEvent.name = "level_achieved";
                    // args[0] must be a boxed int; anything else throws InvalidCastException and
                    // the catch drops the event.
                    gameEvent.level = (int)args[0];
                    break;
                case Events.Payment:
                    // Expects a Unity IAP Product; its localized decimal price becomes the
                    // revenue.
                    var payment = (Product)args[0];
                    var tuneitme = new TuneItem
                    {
                        name = payment.definition.id,
                    };
                    gameEvent.name = "purchase";
                    gameEvent.revenue = (double)payment.metadata.localizedPrice;
                    gameEvent.currencyCode = payment.metadata.isoCurrencyCode;
                    gameEvent.eventItems = new TuneItem[] { tuneitme };

                    gameEvent.receipt = payment.receipt;
                    break;
                case Events.TutorialDone:
                    // Needs no arguments.
                    gameEvent.name = "tutorial_complete";
                    break;
            }

            Tune.MeasureEvent(gameEvent);
        }
        catch (Exception)
        {
            // do nothing
        }
    }

    public static void ResumeFromBackground()
    {
        try
        {
            // Skipped in debug builds and when there is no user, although Track itself measures
            // sessions in debug builds too.
            if (!Debug.isDebugBuild && ServiceLocator.Instance.GetService<IUserManager>().User != null)
            {
                Tune.MeasureSession();
            }
        }
        catch (Exception)
        {
            // do nothing
        }
    }
}

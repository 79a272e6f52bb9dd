/*
 * Shows a seasonal advent-style calendar as a grid of door objects and lets the player open them,
 * for free or for a price. ProcessData destroys the previous doors and spawns new ones, then waits
 * until every door reports through EntryInitialized. Layout then positions the doors in rows and
 * loads the skin images, and Setup binds calendar entries to the doors that are still active. A
 * click goes through OnClick and, when a price applies, through the confirm popup to
 * OnOpenConfirmed, which hands the door to the season event manager. SetupReward fills the reward
 * popup, and CloseRewardPopup ends the open cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class CalendarEventPopup : AbstractNotification<StandardNotificationData>
{
    public GameObject LoadingSprite;
    public GameObject ConfirmPopup;
    public UILabel ConfirmPopupText;

    public GameObject DoorBasePrefab;
    public GameObject DoorsBase;
    public PriceDisplayConfig PriceDisplay;
    public UISprite RewardBoosterSprite;
    public CardViewModel RewardCardImage;
    public UISprite RewardMoneySprite;
    public GameObject RewardPopup;
    public UILabel RewardPopupText;

    private List<CalendarEventEntry> entries;
    public UITexture BackgroundImageTexture;
    /// <summary>
    /// Row width limit in layout units: a door that would push the row's running width past this
    /// value starts a new row.
    /// </summary>
    private const int MaxWidth = 2040;

    /// <summary>
    /// Indices of doors that have not yet called EntryInitialized; Layout and Setup run once this
    /// list is empty.
    /// </summary>
    private List<int> initElements;
    public UITexture LowerLeftConfirmDekoTexture;
    public UITexture LowerRightConfirmDekoTexture;
    public UITexture UpperRewardDekoTexture;
    public UITexture LowerLeftRewardDekoTexture;
    public UITexture LowerRightRewardDekoTexture;


    /// <summary>
    /// True from the start of a door opening until CloseRewardPopup; while set, clicks and
    /// CloseInstant are ignored so the popup cannot be closed or reused during an open.
    /// </summary>
    private bool OpenInProgress;

    public VOCalendarEvent Calendar { get; private set; }
    private CalendarEventEntry selectedEntry;

    public override void CloseInstant()
    {
        // Keeps the calendar on screen while an opening is pending, so the reward popup can still
        // be shown on it.
        if (OpenInProgress) {
            return;
        }
        base.CloseInstant();
    }

    public void CloseRewardPopup()
    {
        RewardPopup.SetActive(false);
        OpenInProgress = false;
    }

    /// <summary>
    /// Removing an index that is not in the list changes nothing, so a door reporting twice does
    /// not count twice. Once the list is empty, any further call runs Layout and Setup again.
    /// </summary>
    public void EntryInitialized(int index)
    {
        initElements.Remove(index);
        if (initElements.Count != 0) {
            return;
        }

        // Layout must run before Setup, because Layout marks the filler door of the first row
        // Inactive and Setup skips Inactive doors when binding entries.
        Layout();
        Setup();
    }

    public void OnClick(CalendarEventEntry entry)
    {
        // The selection is not replaced while an opening is pending, because SetupReward later
        // reads selectedEntry to name the opened door.
        if (OpenInProgress) {
            return;
        }
        selectedEntry = entry;

        // Doors in the Default state skip the confirm popup and go straight to opening. Doors in
        // any state other than Default or OpenableForPremium do nothing on click.
        if (selectedEntry.EntryData.CurrentState == VOCalendarEntry.State.Default)
        {
            OnOpenConfirmed();
            return;
        }

        if (selectedEntry.EntryData.CurrentState == VOCalendarEntry.State.OpenableForPremium)
        {
            PriceDisplay.Price = selectedEntry.EntryData.OpenPrice;

            // Localization key for the door's display name; if the key is missing, the raw entry
            // name is shown instead.
            var name = "calendar_event_entry_" + Calendar.Name + "_" + selectedEntry.EntryData.Name;

            ConfirmPopupText.text = Loca.Get("calendar_event_purchase_premium_later_text")
                .Replace("$name", (Loca.Has(name)) ? Loca.Get(name) : selectedEntry.EntryData.Name)
                .Replace("$price", selectedEntry.EntryData.OpenPrice.Price.ToString())
                .Replace("$currency",
                    selectedEntry.EntryData.OpenPrice.Currency == Currency.Premium
                        ? Loca.Get("currency_premium")
                        : Loca.Get("currency_default"));

            ConfirmPopup.SetActive(true);
            return;
        }
    }

    public void OnOpenCanceled()
    {
        ConfirmPopup.SetActive(false);
    }

    public void OnOpenConfirmed()
    {
        ConfirmPopup.SetActive(false);
        // A null OpenPrice means a free open, so no balance check is made and false is passed to
        // the manager as the paid flag.
        if (selectedEntry.EntryData.OpenPrice == null)
        {
            OpenInProgress = true;
            // The door is marked Open and animated before the manager call, so CheckInactiveDoors
            // already counts it as no longer openable.
            selectedEntry.EntryData.CurrentOpenState = VOCalendarEntry.OpenState.Open;
            selectedEntry.PlayOpenEffect();
            CheckInactiveDoors();

            ServiceLocator.Instance.GetService<SeasonEventManager>().OpenCalendarEntry(selectedEntry, false, this);
        }
        else
        {
            var balance = ServiceLocator.Instance.GetService<IBalanceProvider>().Balance;
            // If funds are short, the balance check shows its own popup and the calendar is
            // closed. CloseInstant is not blocked here because OpenInProgress has not been set on
            // this path.
            if (balance.IsSufficientCheckWithPopup(selectedEntry.EntryData.OpenPrice))
            {
                OpenInProgress = true;
                selectedEntry.EntryData.CurrentOpenState = VOCalendarEntry.OpenState.Open;
                selectedEntry.PlayOpenEffect();
                CheckInactiveDoors();

                ServiceLocator.Instance.GetService<SeasonEventManager>().OpenCalendarEntry(selectedEntry, true, this);
            }
            else
            {
                CloseInstant();
            }
        }
    }

    /// <summary>
    /// Hides the filler doors once no real door is left to open. A door counts as active only if it
    /// is not Inactive, has entry data, and is Openable or Closed. For example, with the last
    /// closed door just set to Open, the count drops to 0 and every Inactive door is hidden.
    /// </summary>
    private void CheckInactiveDoors()
    {
        var activeElements =
            entries.Count(
                each => !each.Inactive && each.EntryData != null && (each.EntryData.CurrentOpenState == VOCalendarEntry.OpenState.Openable || each.EntryData.CurrentOpenState == VOCalendarEntry.OpenState.Closed));
       
        if (activeElements > 0)
        {
            return;
        }

        foreach (var inactiveObj in entries.Where(entry => entry.Inactive))
        {
            inactiveObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds all doors on every open. One more door than there are calendar entries is created,
    /// and Layout or Setup marks at least one door Inactive to act as filler, so the entry count and the
    /// door count still line up.
    /// </summary>
    protected override void ProcessData(StandardNotificationData data)
    {
        // Reads the calendar from the manager; the notification data passed in is not used.
        Calendar = ServiceLocator.Instance.GetService<SeasonEventManager>().CurrentCalendar;
        // The door list survives between opens, so the doors from the last open can be destroyed
        // below.
        entries = entries ?? new List<CalendarEventEntry>();

        ConfirmPopup.SetActive(false);
        RewardPopup.SetActive(false);

        LoadingSprite.SetActive(true);
        BackgroundImageTexture.GetComponent<TweenAlpha>().PlayReverse();


        for (int i = 0; i < entries.Count; i++)
        {
            Destroy(entries[i].gameObject);
        }
        entries.Clear();

        initElements = new List<int>();
        // Door index i is passed to SetGraphics below and is the value later removed from
        // initElements.
        for (int i = 0; i < Calendar.Entries.Count + 1; i++)
        {
            initElements.Add(i);

            var entry = Instantiate(DoorBasePrefab);
            entry.transform.parent = DoorsBase.transform;
            entry.transform.localScale = Vector3.one;
            entries.Add(entry.GetComponent<CalendarEventEntry>());
        }

        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].GetComponent<CalendarEventEntry>().SetGraphics(i, Calendar.Skin, this);
        }
        CheckInactiveDoors();
    }

    private void Layout()
    {
        // Running x offset within the current row and total y offset of the rows above; rows grow
        // downward, which is why y is negated.
        var offsetWidth = 0f;
        var offsetHeight = 0f;

        for (int i = 0; i < entries.Count; i++)
        {
            // Example with doors 500 wide: the first four sit at x 0, 500, 1000 and 1500. The
            // fifth would reach 2500, which is more than 2040, so it wraps to a new row. Because
            // this is the first wrap, the door at x 1500 becomes the Inactive filler.
            if (i > 0 && i > 0 && offsetWidth + entries[i].Image.width > MaxWidth)
            {
                // The offset height is still near zero only on the first wrap, so only the last
                // door of the first row becomes filler.
                if (Math.Abs(offsetHeight) < 0.01f)
                {
                    entries[i - 1].Inactive = true;
                }

                offsetWidth = 0;
                // The row height is taken from the last door of the finished row, so rows are
                // spaced by that door's image height.
                offsetHeight += entries[i - 1].Image.height;
            }
            entries[i].transform.localPosition = new Vector3(offsetWidth, -offsetHeight, 0f);
            offsetWidth += entries[i].Image.width;
        }

        // Each skin image is requested from the CDN path for the current calendar skin, and its
        // callback assigns the texture when it arrives.
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(Bootstrap.CdnUrl + "images/calendar/" + ServiceLocator.Instance.GetService<SeasonEventManager>().CurrentCalendar.Skin + "/background.png",
                                                                    Callback);
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(Bootstrap.CdnUrl + "images/calendar/" + ServiceLocator.Instance.GetService<SeasonEventManager>().CurrentCalendar.Skin + "/upper.png",
                                                                    CallbackUpper);
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(Bootstrap.CdnUrl + "images/calendar/" + ServiceLocator.Instance.GetService<SeasonEventManager>().CurrentCalendar.Skin + "/lowerleft.png",
                                                                    CallbackLowerLeft);
        ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(Bootstrap.CdnUrl + "images/calendar/" + ServiceLocator.Instance.GetService<SeasonEventManager>().CurrentCalendar.Skin + "/lowerright.png",
                                                                    CallbackLowerRight);
        // The fade-in starts and the loading sprite is hidden right after the loads are requested,
        // not from the image callbacks.
        BackgroundImageTexture.GetComponent<TweenAlpha>().PlayForward();
        LoadingSprite.SetActive(false);
    }

    private void CallbackUpper(Texture2D texture2D)
    {
        UpperRewardDekoTexture.mainTexture = texture2D;
    }

    private void CallbackLowerLeft(Texture2D texture2D)
    {
        LowerLeftRewardDekoTexture.mainTexture = texture2D;
        // One lower-left image decorates both the reward popup and the confirm popup.
        LowerLeftConfirmDekoTexture.mainTexture = texture2D;
    }

    private void CallbackLowerRight(Texture2D texture2D)
    {
        LowerRightRewardDekoTexture.mainTexture = texture2D;
        LowerRightConfirmDekoTexture.mainTexture = texture2D;
    }

    private void Callback(Texture2D texture2D)
    {
        BackgroundImageTexture.mainTexture = texture2D;
    }

    /// <summary>
    /// Pairs active doors in layout order with entries sorted by Y then X; doors left over once
    /// every entry is bound are marked Inactive.
    /// </summary>
    private void Setup()
    {
        var unsortedEntrys = Calendar.Entries;

        // Sort entries y,x
        unsortedEntrys.Sort(new EntryComparer());

        int entryCount = 0;
        for (int i = 0; i < entries.Count; i++) {
            // Once every entry is bound, each remaining door is marked Inactive and then skipped
            // by the check below.
            if (entryCount >= unsortedEntrys.Count) {
                entries[i].Inactive = true;
            }
            if (entries[i].Inactive) {
                continue;
            }

            entries[i].Setup(unsortedEntrys[entryCount]);
            entryCount++;
        }

        return;
    }

    public void SetupReward(VOSeasonEventReward reward)
    {
        // Relies on selectedEntry having been set by OnClick before the reward arrives.
        var name = "calendar_event_entry_" + Calendar.Name + "_" + selectedEntry.EntryData.Name;

        RewardPopupText.text = Loca.Get("popup_calendar_door_opened_text").Replace("$door",
                                                                                   (Loca.Has(name))
                                                                                       ? Loca.Get(name)
                                                                                       : selectedEntry.EntryData.Name);

        // Only the visual matching the reward type is enabled; for any other type, the three
        // visuals keep their previous state.
        switch (reward.Type) {
            case RewardType.Card:
                var card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(reward.Value);

                RewardCardImage.gameObject.SetActive(true);
                RewardBoosterSprite.gameObject.SetActive(false);
                RewardMoneySprite.gameObject.SetActive(false);
                RewardCardImage.Card = card;
                break;

            case RewardType.Booster:
                RewardCardImage.gameObject.SetActive(false);
                RewardBoosterSprite.gameObject.SetActive(true);
                RewardMoneySprite.gameObject.SetActive(false);
                string spriteName;
                // Booster value 1 shows bronze and 2 shows silver; 3 and any other value show
                // gold.
                switch (reward.Value) {
                    case 1:
                        spriteName = "b_bronze_n";
                        break;
                    case 2:
                        spriteName = "b_silver_n";
                        break;
                    case 3:
                        spriteName = "b_gold_n";
                        break;
                    default:
                        spriteName = "b_gold_n";
                        break;
                }

                RewardBoosterSprite.spriteName = spriteName;
                break;

            case RewardType.Money:
                RewardCardImage.gameObject.SetActive(false);
                RewardBoosterSprite.gameObject.SetActive(false);
                RewardMoneySprite.gameObject.SetActive(true);
                break;
        }

        RewardPopup.SetActive(true);
    }

    public class EntryComparer : IComparer<VOCalendarEntry>
    {
        /// <summary>
        /// Orders entries by PositionY, then PositionX, both ascending; a null sorts before
        /// anything else. For example, (x 5, y 0) comes before (x 0, y 1), and (x 1, y 2) comes
        /// before (x 3, y 2).
        /// </summary>
        public int Compare(VOCalendarEntry a, VOCalendarEntry b)
        {
            if (a == null) {
                return -1;
            }
            if (b == null) {
                return 1;
            }


            if (a.PositionY < b.PositionY) {
                return -1;
            }
            if (a.PositionY > b.PositionY) {
                return 1;
            }
            if (a.PositionX < b.PositionX) {
                return -1;
            }
            return a.PositionX > b.PositionX ? 1 : 0;
        }
    }
}

/*
 * Offers a single season card for purchase in a popup. ProcessData takes the first buyable card of
 * the event and fills in the title, text with price and dates, button and currency icon. It also
 * starts loading two decoration images, which are kept in fields so later opens of the same
 * instance reuse them. Update refreshes a countdown every frame and closes the popup once the
 * offer interval has run out. Clicking buys one part of the card and closes the popup.
 */
using System.Collections;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonBuyEventPopup : AbstractNotification<SeasonEventNotificationData>
{
    public UILabel TitleLabel;
    public UILabel ContentLabel;
    public UISprite CurrencySprite;
    public UILabel ButtonLabel;
    public UILabel TimerLabel;
    public CardViewModel Card;
    public UITexture UpperLeftIcon;
    public UITexture LowerRightIcon;

    private VOSeasonBuyableCard buyableCard;
    private VOSeasonEvent currentEvent;
    private Texture2D lowerRightTexture;
    private SeasonEventNotificationData notification;
    private Texture2D upperLeftTexture;
    private bool cachingEnabled;

    /// <summary>
    /// Empty on purpose here: buttons supplied with the notification are not created, because this
    /// popup has its own buy and close actions.
    /// </summary>
    public override void AddButtons(System.Collections.Generic.IEnumerable<NotificationButton> buttons)
    {
    }

    public void OnClick()
    {
        // Buys a quantity of 1 of the first buyable card, the same card shown in ProcessData.
        ServiceLocator.Instance.GetService<SeasonEventManager>().BuyCardPart(buyableCard.CardId, 1);
        OnClose();
    }

    public void OnClose()
    {
        Close();
        // Besides closing itself, the popup also asks the notification manager to close its
        // current popup.
        Manager.CloseCurrentPopup();
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void ProcessData(SeasonEventNotificationData data)
    {
        cachingEnabled = !Application.isEditor;
        notification = data;
        currentEvent = notification.Event;
        // Only the first buyable card is used; an event with an empty card list fails here.
        buyableCard = currentEvent.BuyableCards[0];

        Card.Card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(buyableCard.CardId);


        TitleLabel.text = Loca.Get(data.Title);
        var startDateStr = DateUtils.FormatDateOnlyString(currentEvent.StartDate);
        var endDateStr = DateUtils.FormatDateOnlyString(currentEvent.EndDate);
        // Fills the %%price%%, %%startdate%% and %%enddate%% placeholders of the localized text;
        // the price is the card's own price, not a value from the event.
        ContentLabel.text = Loca.Get(data.TextString1).Replace("%%price%%", Card.Card.Price.Price.ToString()).Replace("%%startdate%%", startDateStr).Replace("%%enddate%%", endDateStr);
        ButtonLabel.text = Loca.Get("season_buy_event_button").Replace("%%price%%", Card.Card.Price.Price.ToString());
        CurrencySprite.spriteName = (Card.Card.Price.Currency == Currency.Premium) ? "icon_diamont" : "icon_money";

        StartCoroutine(LoadUpperLeftDeco());
        StartCoroutine(LoadLowerRightDeco());
    }

    private IEnumerator LoadLowerRightDeco()
    {
        // On the first load the texture is requested and stored by the callback; on later opens
        // the stored texture is assigned directly.
        if (lowerRightTexture == null) {
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notification.LowerRightDecoUrl,
                                                                        LoadLowerRightDecoCallback);
            yield return null;
        } else {
            LowerRightIcon.mainTexture = lowerRightTexture;
            LowerRightIcon.MakePixelPerfect();
        }
    }

    private void LoadLowerRightDecoCallback(Texture2D callbackTexture)
    {
        lowerRightTexture = callbackTexture;
        LowerRightIcon.mainTexture = lowerRightTexture;
        LowerRightIcon.MakePixelPerfect();
    }

    private IEnumerator LoadUpperLeftDeco()
    {
        if (upperLeftTexture == null) {
            ServiceLocator.Instance.GetService<ImageLoader>().LoadImage(notification.UpperLeftDecoUrl,
                                                                        LoadUpperLeftDecoCallback);
            yield return null;
        } else {
            UpperLeftIcon.mainTexture = upperLeftTexture;
        }
    }

    private void LoadUpperLeftDecoCallback(Texture2D callbackTexture)
    {
        upperLeftTexture = callbackTexture;
        UpperLeftIcon.mainTexture = upperLeftTexture;
        UpperLeftIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Runs every frame, so the label follows the remaining interval. Once the interval is
    /// negative, the popup closes itself.
    /// </summary>
    private void Update()
    {
        TimerLabel.text = DateUtils.FormatDeltaDaysString(buyableCard.IntervalDeltaTime);
        if (buyableCard.IntervalDeltaTime < 0) {
            OnClose();
        }
    }
}

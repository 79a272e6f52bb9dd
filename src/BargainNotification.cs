/*
 * Popup that shows a bargain card with its old and discounted price, the discount percent and a
 * countdown. ProcessData fills the labels from the card manager's card and the bargain. Update
 * ticks the timer down by frame time and closes the popup at zero. OnBuy hands over to
 * BargainManager.PurchaseClicked and then closes this popup.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class BargainNotification  : AbstractNotification<BargainNotificationData>
{ 
    public CardViewModel Card;
    public UILabel BonusLabel;
    public UILabel ContentTextLabel;
    public List<UISprite> CurrencySprites;
    public UILabel NewPriceLabel;
    public UILabel OldPriceLabel;
    public UILabel RemainungTimeLabel;
    public UILabel TitleLabel;
    private ICard card;
    private float remainingTime;
    /// <summary>
    /// Buttons passed in the config are ignored; buying and closing go through OnBuy and OnClose.
    /// </summary>
    public override void AddButtons(IEnumerable<NotificationButton> buttons)
    {
    }
    public override void CloseInstant()
    {
        // Calls the close callback, if one is set, before the manager removes the popup.
        if (_onClose != null)
        {
            _onClose(this);
        }
        Manager.CloseCurrentPopup();
    }

    public void OnBuy()
    {
        _serviceLocator.GetService<BargainManager>().PurchaseClicked();
        CloseInstant();
    }

    public void OnClose()
    {
        CloseInstant();
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void InternalClose()
    {
        var playAnimation = GetComponent<UIPlayAnimation>();
        if (playAnimation != null)
        {
            // Marks the popup as closing and plays the animation backwards; the popup is not
            // removed in this branch.
            _closing = true;
            playAnimation.Play(false);
        }
        else
        {
            Manager.CloseCurrentPopup();
        }
    }

    protected override void OnCloseMessage(CloseCurrentPopupMessage msg)
    {
        Manager.CloseCurrentPopup();
    }

    protected override void ProcessData(BargainNotificationData data)
    {
        card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(data.Bargain.CardId);
        Card.Card = card;
        TitleLabel.text = Loca.Get(card.name + "_name");
        OldPriceLabel.text = card.Price.Price.ToString();
        NewPriceLabel.text = Mathf.RoundToInt(card.Price.Price*data.Bargain.Discount).ToString();
        // A Discount of 0.75 shows "-25%".
        BonusLabel.text = "-" + (100-100*data.Bargain.Discount) + "%";
        ContentTextLabel.text = Loca.Get(card.Description);
        remainingTime = data.Bargain.RemainingTime;
        for (int i = 0; i < CurrencySprites.Count; i++)
        {
            // Every price sprite shows the diamond for premium currency and money for any other
            // currency.
            CurrencySprites[i].spriteName = card.Price.Currency == Currency.Premium ? "icon_diamond" : "icon_money";
        }
    }

    private void Update()
    {
        // The label is set before the decrement, so it shows the time at the start of the frame;
        // at zero or below the popup closes itself.
        RemainungTimeLabel.text = DateUtils.TimeStringWithoutHours(remainingTime);
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            CloseInstant();
        }
    }
}

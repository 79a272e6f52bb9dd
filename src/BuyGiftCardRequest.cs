/*
 * Buys a card as a gift for a friend and, once the server confirms, shows a popup naming the
 * friend, the amount and the card. It inherits the card purchase request and overrides two steps:
 * PerformPurchase sends the gift call, and the success handler adds the popup after the base
 * handling.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;

public class BuyGiftCardRequest : BuyCardRequest
{
    /// <summary>
    /// Used both for the friend's user id sent to the server and for the name shown in the popup.
    /// </summary>
    protected IFriend friend;

    public BuyGiftCardRequest(ICard card, int amount, IFriend friend, CardPaymentService paymentService)
        : base(card, amount, paymentService)
    {
        this.friend = friend;
    }

    protected override void PerformPurchase()
    {
        // OnPerformPurchaseResult takes the base response type, and C# accepts it where a handler
        // for the derived gift response is expected.
        Service.BuyGiftCardForFriend(_card, _amount, friend, OnPerformPurchaseResult, OnPerformPurchaseFault);
    }

    protected override void OnPerformPurchaseResult(BuyCardResponse response)
    {
        // Base success handling runs before the popup is published.
        base.OnPerformPurchaseResult(response);

        var notification = new StandardNotificationData
        {
            Title = Loca.Get("friends_gift_notification_title2"),
            Content = Loca.Get("friends_gift_notification_text2").Replace("[friend]", friend.Name).Replace("[amount]", _amount.ToString()).Replace("[card]", _card.Translation),
            Priority = PopupPriority.PRIORITY_EXTERNAL,
            Card = _card,
            ShowInForeignPark = true,
        };

        ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(
            new ShowPopupMessage(this, new NotificationConfig(
                typeof(StandardNotification),
                new NotificationButton[] 
                { 
                        new NotificationButton(Loca.Get("alert_button_ok"), null, string.Empty) 
                },
                notification)));
    }
}

/*
 * Confirmation popup for a new trade, showing the user's card, the requested card and the price.
 * OnOkay copies both cards into TradeWindow and calls Trade. The button hooks are empty, so no
 * generic buttons are built.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Trade.Scripts;
using System.Collections.Generic;

public class CreateTradeNotification : AbstractNotification<CreateTradeNotificationData>
{
    public CardViewModel OwnCard;
    public CardViewModel RequestedCard;
    public PriceDisplayConfig Price;

    public override void AddButtons(IEnumerable<NotificationButton> buttons)
    {
    }

    public override void CloseInstant()
    {
        // The close callback runs before the manager closes the current popup.
        if (_onClose != null)
        {
            _onClose(this);
        }
        Manager.CloseCurrentPopup();
    }

    public void OnClose()
    {
        CloseInstant();
    }

    public void OnOkay()
    {
        // Both cards must be set before Trade is called.
        TradeWindow.Instance.OwnCard = OwnCard.Card;
        TradeWindow.Instance.RequestedCard = RequestedCard.Card;
        TradeWindow.Instance.Trade();
        CloseInstant();
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    protected override void ProcessData(CreateTradeNotificationData data)
    {
        OwnCard.Card = data.Card;
        RequestedCard.Card = data.Card2;
        Price.Price = data.Price;
    }
}

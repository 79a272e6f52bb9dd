/*
 * Fetches the current bargain from the server and drives its popups and purchase. Initialization
 * starts a coroutine that waits until 120 seconds of realtime have passed since startup and then
 * asks BargainService. The reply lands in GetCurrentBargainOnComplete, which stores it, shows the
 * bargain popup and sets up BargainButton. Game ticks count NextBargainTime down and fetch again
 * when it runs out. A purchase goes PurchaseClicked, amount popup, OnAmountSelected, BuyCard, and
 * the server's reply updates balance and card.
 */
using System.Collections;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Cards.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Quatatia.Park.Messages;

public class BargainManager : InitializableService
{
    private readonly IMessageBus bus;
    private readonly BargainService service;
    /// <summary>
    /// Null until the first reply arrives; OnGameTick skips its work until then.
    /// </summary>
    private VOBargain bargain;

    public BargainManager(IMessageBus messageBus) : base(messageBus)
    {
        bus = messageBus;
        service = ServiceLocator.Instance.GetService<BargainService>();
        // Replies come back through these events, not from the request calls.
        service.getCurrentBargain.OnComplete += GetCurrentBargainOnComplete;
        service.buyBargain.OnComplete += BuyBargainOnComplete;
        messageBus.Subscribe<GameTickMessage>(OnGameTick);
    }

    public override InitPriority Priority
    {
        get { return InitPriority.NEUTRAL; }
    }

    public VOBargain GetBargain
    {
        get { return bargain; }
    }

    public void OpenPopup(float remainingTime)
    {
        // Writes the seconds left on the button's clock back into the bargain, so the popup starts
        // its countdown from there; 42.6 rounds to 43.
        bargain.RemainingTime = Mathf.RoundToInt(remainingTime);
        if (remainingTime > 0)
        {
            bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof (BargainNotification), new NotificationButton[0],new BargainNotificationData {Bargain = bargain})));
        }
    }

    public void PurchaseClicked()
    {
        ICard card =
            new VOCard(ServiceLocator.Instance.GetService<ICardManager>().GetCard(bargain.CardId));
        // Shows the discounted unit price in the amount popup: a price of 200 at Discount 0.75
        // becomes 150.
        card.Price.Price = Mathf.RoundToInt(card.Price.Price*bargain.Discount);
        _bus.Publish(new ShowPopupMessage(this, new NotificationConfig( typeof(BuyCardNotification), 
            new[]
                {
                    new NotificationButton(Loca.Get("alert_button_ok"), OnAmountSelected), 
                    new NotificationButton( Loca.Get("alert_button_cancel"))
                }, new BuyCardNotificationData
                {
                    Title = Loca.Get("popup_buy_card_title", new[] {"item", card.Translation, "stacksize", "(" + card.stack_size + ")"}),
                    Content = Loca.Get("popup_buy_card_premium_text", new[] {"item", card.Translation, "stacksize", "(" + card.stack_size + ")"}),
                    Card = card,
                    UserMoney = ServiceLocator.Instance.GetService<IBalanceProvider>().Balance,
                })));
    }

    protected override void DeInitializeSelf()
    {
    }

    protected override void InitializeSelf()
    {
        Bootstrap.Instance.StartCoroutine(GetBargainAssync(120));
    }

    protected IEnumerator GetBargainAssync(int delaySeconds)
    {
        // Compares against time since startup, not since this call, so if 120 seconds have already
        // passed the request goes out at once.
        while (Time.realtimeSinceStartup < delaySeconds)
        {
            yield return new WaitForSeconds(1);
        }
        GetCurrentBargain();
    }

    private void BuyBargainOnComplete(BargainBuyResponse response)
    {
        // The server's balance and card replace the local ones as given.
        ServiceLocator.Instance.GetService<IBalanceProvider>().Balance = response.Balance;
        ServiceLocator.Instance.GetService<ICardManager>().UpdateUserCard(response.Card);
    }

    private void BuyCard(int amount)
    {
        var card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(bargain.CardId);
        // Rounds once over the whole amount: price 15, amount 3, Discount 0.5 gives 22.5, which
        // RoundToInt makes 22 because it rounds half to even.
        var price = Mathf.RoundToInt(card.Price.Price*amount*bargain.Discount);
        // The purchase is queued only when the balance covers the discounted total in the card's
        // currency; otherwise nothing is sent.
        if (ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.IsSufficientCheckWithPopup(card.Price.Currency, price))
        {
            service.BuyBargain(amount);
        }
    }

    private void GetCurrentBargain()
    {
        service.GetCurrentBargain();
    }

    private void GetCurrentBargainOnComplete(VOBargain result)
    {
        bargain = result;
        bargain.RemainingTime = result.RemainingTime;
        if (bargain.RemainingTime > 0)
        {
            // A bargain with time left opens its popup at new-task priority. The button is set up
            // in either case, which hides it when no time is left.
            bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof (BargainNotification), new NotificationButton[0],new BargainNotificationData {Bargain = bargain, Priority = PopupPriority.PRIORITY_NEW_TASKS})));
        }
        BargainButton.Instance.Setup(bargain);
    }

    private void OnAmountSelected(INotification notification)
    {
        BuyCard(((BuyCardNotification) notification).Amount);
    }

    private void OnGameTick(GameTickMessage gameTickMessage)
    {
        if (bargain == null)
        {
            return;
        }

        // Counts down by 3 per tick: NextBargainTime 7 goes to 4, then 1, then -2, so the third
        // tick asks for a new bargain.
        bargain.NextBargainTime -= 3;
        if (bargain.NextBargainTime <= 0)
        {
            GetCurrentBargain();
        }
    }
}

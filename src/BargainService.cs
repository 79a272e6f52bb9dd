/*
 * Wraps two server calls on the "bargain" service. Each request method creates a message, lets the
 * call fill it and queues it. Results arrive only through the public calls' OnComplete events,
 * which BargainManager subscribes to.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;

public class BargainService : BaseService
{
    public readonly UpJsonCall<BargainBuyResponse> buyBargain;
    public readonly UpJsonCall<VOBargain> getCurrentBargain;

    public BargainService(IRemoteServices remoting) : base(remoting, "bargain")
    {
        buyBargain = new UpJsonCall<BargainBuyResponse>(this, "buyBargain");
        getCurrentBargain = new UpJsonCall<VOBargain>(this, "getCurrentBargain");
    }

    public void BuyBargain(int amount)
    {
        var message = RemoteServices.CreateMessage();
        // The amount is the only argument sent with a purchase.
        buyBargain.PrepareMessage(message, amount);
        RemoteServices.QueueMessage(buyBargain, message);
    }

    public void GetCurrentBargain()
    {
        var message = RemoteServices.CreateMessage();
        getCurrentBargain.PrepareMessage(message);
        RemoteServices.QueueMessage(getCurrentBargain, message);
    }
}

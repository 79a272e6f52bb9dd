/*
 * Client for the remote "seasonalEvents" service. The constructor binds each UpJsonCall field to a
 * remote method name, and its type argument sets the response type it parses. Every public method
 * follows the same steps: create a message, let the matching call write its arguments into it,
 * then queue it on RemoteServices. Nothing is returned directly; results come back through the
 * UpJsonCall fields.
 */
using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

public class SeasonEventService : BaseService
{
    public UpJsonCall<BuyEventCardResponse> buySeasonalEvent;
    public UpJsonCall<VOSeasonEvent> getSeasonalEventProgress;
    public UpJsonCall<List<VOSeasonEvent>> getSeasonalEvents;
    public readonly UpJsonCall<VOBlackFriday> getShopDayEvent;
    public readonly UpJsonCall<JToken> redeemReward;

    public readonly UpJsonCall<List<VOCalendarEvent>> getCalendarEvents;
    public readonly UpJsonCall<VOOpenCalendarEntryResponse> openCalendarEntry; 

    /// <summary>
    /// Every call below is addressed within the "seasonalEvents" service.
    /// </summary>
    public SeasonEventService(IRemoteServices remoting)
        : base(remoting, "seasonalEvents")
    {
        getSeasonalEvents = new UpJsonCall<List<VOSeasonEvent>>(this, "getSeasonalEvents");
        getSeasonalEventProgress = new UpJsonCall<VOSeasonEvent>(this, "getSeasonalEventProgress");
        buySeasonalEvent = new UpJsonCall<BuyEventCardResponse>(this, "buySeasonalEvent");
        getShopDayEvent = new UpJsonCall<VOBlackFriday>(this, "getShopDayEvent");
        // The redeem response stays as raw JSON instead of a typed model.
        redeemReward = new UpJsonCall<JToken>(this, "redeemReward");


        getCalendarEvents = new UpJsonCall<List<VOCalendarEvent>> (this, "getCalendarEvents");
        openCalendarEntry = new UpJsonCall<VOOpenCalendarEntryResponse> (this, "openCalendarEntry");
    }


    public void BuySeasonalEvent(int cardId, int amount)
    {
        var msg = RemoteServices.CreateMessage();
        // Arguments are written in this order: card id, then amount.
        buySeasonalEvent.PrepareMessage(msg, cardId, amount);
        RemoteServices.QueueMessage(buySeasonalEvent, msg);
    }

    public void GetSeasonalEventProgress()
    {
        var msg = RemoteServices.CreateMessage();
        getSeasonalEventProgress.PrepareMessage(msg);
        RemoteServices.QueueMessage(getSeasonalEventProgress, msg);
    }

    public void GetSeasonalEvents()
    {
        var msg = RemoteServices.CreateMessage();
        getSeasonalEvents.PrepareMessage(msg);
        RemoteServices.QueueMessage(getSeasonalEvents, msg);
    }

    public void GetShopDayEvent()
    {
        var msg = RemoteServices.CreateMessage();
        getShopDayEvent.PrepareMessage(msg);
        RemoteServices.QueueMessage(getShopDayEvent, msg);
    }

    /// <summary>
    /// Sends the event id and the currency target that identifies the reward within that event.
    /// </summary>
    public void RedeemReward(int eventId, int currencyTarget)
    {
        var msg = RemoteServices.CreateMessage();
        redeemReward.PrepareMessage(msg, eventId, currencyTarget);
        RemoteServices.QueueMessage(redeemReward, msg);
    }

    public void GetCalendarEvents()
    {
        var msg = RemoteServices.CreateMessage();
        getCalendarEvents.PrepareMessage(msg);
        RemoteServices.QueueMessage(getCalendarEvents, msg);
    }

    /// <summary>
    /// Sends the entry id and whether the price is being used to open it.
    /// </summary>
    public void OpenCalendarEntry(int entryId, bool priceUsed)
    {
        var msg = RemoteServices.CreateMessage();
        openCalendarEntry.PrepareMessage(msg, entryId, priceUsed);
        RemoteServices.QueueMessage(openCalendarEntry, msg);
    }
}

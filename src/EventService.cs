/*
 * Wraps the remote call that fetches the current mini events. GetCurrentEvents builds a message,
 * lets the typed call prepare it and queues it. The parsed list arrives through the call's
 * OnComplete event, which callers subscribe to before calling.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using System.Collections.Generic;

public class EventService : BaseService
{
    public EventService(IRemoteServices remoting) : base(remoting, "events")
    {
        getCurrentEvents = new UpJsonCall<List<VOMiniEvent>>(this, "getCurrentEvents");
    }

    public readonly UpJsonCall<List<VOMiniEvent>> getCurrentEvents;

    public void GetCurrentEvents()
    {
        var msg = this.RemoteServices.CreateMessage();
        getCurrentEvents.PrepareMessage(msg);
        RemoteServices.QueueMessage(getCurrentEvents, msg);
    }
}

/*
 * Keeps the list of currently running mini events. It initializes at System priority, gets the
 * event service from the service locator, subscribes to the fetch result and then sends the
 * request. CurrentEvents stays null until the response arrives, and until then GetEvent returns
 * null. DeInitializeSelf removes the subscription.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using System.Linq;

public class MiniEventManager : InitializableService
{
    private readonly EventService service;

    public MiniEventManager(IMessageBus messageBus) : base(messageBus)
    {
        service = ServiceLocator.Instance.GetService<EventService>();
    }

    public List<VOMiniEvent> CurrentEvents { get; private set; }

    public override InitPriority Priority
    {
        get { return InitPriority.System; }
    }

    public VOMiniEvent GetEvent(string eventName, float value = 0)
    {
        // Returns null both before the first response and when the response is empty.
        if (this.CurrentEvents == null || this.CurrentEvents.Count <= 0)
        {
            return null;
        }

        var curEvReqId =
            this.CurrentEvents.Where(each => each.Name.Equals(eventName));

        switch (eventName)
        {
            case "enclosure_set_animal_xp_factor":
                // For this event type, an entry also has to match the given value exactly, using
                // float equality.
                curEvReqId = curEvReqId.Where(each => each.Value == value);
                break;
        }

        // Turns the filter into a list, unless it already is one, and returns the first match or
        // null.
        var evList = curEvReqId as IList<VOMiniEvent> ?? curEvReqId.ToList();

        return evList.Any() ? evList.FirstOrDefault() : null;
    }

    protected override void DeInitializeSelf()
    {
        service.getCurrentEvents.OnComplete -= GetCurrentEventsOnComplete;
    }

    protected override void InitializeSelf()
    {
        // The handler is attached before the request is queued, so the completion cannot arrive
        // unobserved.
        service.getCurrentEvents.OnComplete += GetCurrentEventsOnComplete;

        service.GetCurrentEvents();
    }

    private void GetCurrentEventsOnComplete(List<VOMiniEvent> voEvents)
    {
        CurrentEvents = voEvents;
    }
}

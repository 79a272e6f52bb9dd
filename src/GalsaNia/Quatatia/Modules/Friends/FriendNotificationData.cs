/*
 * Standard notification data that also carries the friend it is about.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using GalsaNia.Core.DataBinding;
    using GalsaNia.Quatatia.Modules.Notifications;

    public class FriendNotificationData : StandardNotificationData
    {
        public IFriend Friend { get; set; }
    }
}

/*
 * Backend notification data that adds the id of the friend invite it concerns.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using GalsaNia.Quatatia.Modules.Notifications;

    public class FriendInviteNotificationData : BackendNotificationData
    {
        public int InviteId { get; set; }
    }
}

/*
 * Bus message with no payload beyond its sender; listeners react to its type alone.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
    public class CloseCurrentPopupMessage : MessageBase
    {
        public CloseCurrentPopupMessage(object sender) : base(sender)
        {
        }
    }
}

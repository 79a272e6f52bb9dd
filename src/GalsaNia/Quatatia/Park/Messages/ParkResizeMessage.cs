/*
 * Park resize notification; it carries no size data, only the sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class ParkResizeMessage : MessageBase
    {
        public ParkResizeMessage(object sender) : base(sender)
        {
        }
    }
}

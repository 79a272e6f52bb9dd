/*
 * Park notification message holding only the sender, with no further data.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class ParkMessage : MessageBase
    {
        public ParkMessage(object sender) : base(sender) { }
    }
}

/*
 * A bus message that carries nothing beyond the sender passed to MessageBase.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Visitors
{
    public class VisitorEnteredMessage : MessageBase
    {
        public VisitorEnteredMessage(object sender) 
            : base(sender)
        { }
    }
}

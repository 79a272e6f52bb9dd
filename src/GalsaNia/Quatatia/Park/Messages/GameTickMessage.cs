/*
 * Game tick notification; the only data it holds is the sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GameTickMessage : MessageBase
    {
        public GameTickMessage(object sender) : base(sender)
        {
        }
    }
}

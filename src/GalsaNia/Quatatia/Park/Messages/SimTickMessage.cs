/*
 * Simulation tick notification; only the sender travels with it.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class SimTickMessage : MessageBase
    {
        public SimTickMessage(object sender) : base(sender) { }
    }
}

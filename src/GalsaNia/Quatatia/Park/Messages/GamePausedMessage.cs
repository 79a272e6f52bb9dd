/*
 * Pause notification message that carries nothing but its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GamePausedMessage : MessageBase
    {
        public GamePausedMessage(object sender)
            : base(sender) { }
    }
}

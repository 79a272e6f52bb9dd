/*
 * Bus message with no payload beyond its sender, signalling that user cards were received.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Messages
{
    using GalsaNia.Core.Messages;

    public class UserCardsReceivedMessage : MessageBase
    {
        public UserCardsReceivedMessage(object sender)
            : base(sender)
        {
        }
    }
}

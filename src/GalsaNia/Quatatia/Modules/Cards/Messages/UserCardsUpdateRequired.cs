/*
 * Bus message with no payload beyond its sender, signalling that user cards need updating.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Messages
{
    using GalsaNia.Core.Messages;

    public class UserCardsUpdateRequired : MessageBase
    {
        public UserCardsUpdateRequired(object sender)
            : base(sender)
        {
        }
    }
}

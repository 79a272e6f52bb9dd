/*
 * Bus message carrying a card picked by its sender, fixed at construction.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Messages
{
    using GalsaNia.Core.Messages;

    public class CardSelectedMessage : MessageBase
    {
        public CardSelectedMessage(object sender, ICard card)
            : base(sender)
        {
            this.Card = card;
        }

        public ICard Card { get; private set; }
    }
}

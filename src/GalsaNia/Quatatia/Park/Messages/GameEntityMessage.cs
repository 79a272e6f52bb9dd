/*
 * Abstract base for messages about one game entity: it stores the entity and its card, both
 * read-only after construction, and passes the sender to MessageBase.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park.Messages
{
    public abstract class GameEntityMessage : MessageBase
    {
        public GameEntityMessage(object sender, GameEntity ge, ICard card)
            : base(sender)
        {
            GameEntity = ge;
            Card = card;
        }

        public GameEntity GameEntity
        {
            get;
            private set;
        }

        public ICard Card
        {
            get;
            private set;
        }
    }
}

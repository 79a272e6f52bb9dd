/*
 * Entity message type for moved entities, carrying only the entity and card from the base class.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GameEntityMovedMessage : GameEntityMessage
    {
        public GameEntityMovedMessage(object sender, GameEntity ge, ICard card)
            : base(sender, ge, card)
        {

        }
    }
}

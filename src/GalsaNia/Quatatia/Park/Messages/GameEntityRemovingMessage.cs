/*
 * Entity message type for an entity being removed, with only the base entity and card.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GameEntityRemovingMessage : GameEntityMessage
    {
        public GameEntityRemovingMessage(object sender, GameEntity ge, ICard card)
            : base(sender, ge, card)
        {
        }
    }
}

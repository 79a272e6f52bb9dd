/*
 * Entity message type for updated entities; it carries the base entity and card and nothing else.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GameEntityUpdatedMessage : GameEntityMessage
    {
        public GameEntityUpdatedMessage(object sender, GameEntity ge, ICard card)
            : base(sender, ge, card)
        {
        }
    }
}

/*
 * Entity message type for finished entities; it adds no fields to the entity and card it carries.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GameEntityFinishedMessage : GameEntityMessage
    {
        public GameEntityFinishedMessage(object sender, GameEntity ge, ICard card) : base(sender, ge, card)
        {
        }
    }
}

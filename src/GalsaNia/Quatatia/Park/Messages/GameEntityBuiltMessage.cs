/*
 * Entity message for a built entity, adding the XpGained flag that the sender passes in alongside
 * the entity and card.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Park.Messages
{
    public class GameEntityBuiltMessage : GameEntityMessage
    {
        public GameEntityBuiltMessage(object sender, GameEntity ge, ICard card, bool xpGained)
            : base(sender, ge, card)
        {
            XpGained = xpGained;
        }

        public bool XpGained { get; private set; }
    }
}

/*
 * Message carrying an NPC's id and its cooldown delta, which may be null; NpcManager publishes it
 * for useNpc results in ActionDone.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Npcs
{
    public class NpcMessage : MessageBase
    {
        public NpcMessage(object sender, int? cooldown, int id) : base(sender)
        {
            Cooldown = cooldown;
            Id = id;
        }

        public int? Cooldown { get; private set; }

        public int Id { get; private set; }
    }
}

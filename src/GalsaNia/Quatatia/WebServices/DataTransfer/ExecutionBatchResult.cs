/*
 * Result of one batched action as deserialized from the server: the action name, a success flag,
 * and optional payloads such as cards, granted XP, a balance change and an NPC. rewards, data and
 * objects stay as raw JToken values, so interpreting their shape is left to whoever reads them.
 */
namespace Galsania.Quatatia.WebServices.DataTransfer
{
    using System.Collections.Generic;
    using GalsaNia.Quatatia.Modules.Cards;
    using GalsaNia.Quatatia.Payment;
    using GalsaNia.Quatatia.User;
    using Newtonsoft.Json.Linq;

    public class ExecutionBatchResult
    {
        public ExecutionBatchResult()
        {
        }

        public string action { get; set; }

        public bool success { get; set; }

        public VOCard card { get; set; }

        public List<VOCard> cards { get; set; }

        public ReceivedXp granted_xp { get; set; }

        public BalanceChange balance { get; set; }

        public VONpc npc { get; set; }

        public JToken rewards { get; set; }

        public JToken data { get; set; }

        public JToken objects { get; set; }
    }
}

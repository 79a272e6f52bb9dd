/*
 * Friend entry read from JSON. The attributes map trading_possible, username and avatar_id to
 * these properties; the other properties match by name.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using Newtonsoft.Json;

    public class Buddy
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public int Level { get; set; }

        [JsonProperty("trading_possible")]
        public bool TradingPossible { get; set; }

        [JsonProperty("username")]
        public string Name { get; set; }

        [JsonProperty("avatar_id")]
        public int AvatarId { get; set; }
    }
}

/*
 * Suggested friend from JSON; username and avatar_id are mapped by attribute, and Id and Level by
 * name.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using Newtonsoft.Json;

    public class VOFriendSuggestion
    {
        public int Id { get; set; }

        [JsonProperty("username")]
        public string Name { get; set; }

        public int Level { get; set; }

        [JsonProperty("avatar_id")]
        public int AvatarId { get; set; }
    }
}

/*
 * Target for deserializing a level-up result; Cards and Rewards have no JsonProperty names, and
 * RewardManager replaces Cards with the card manager's own cards after parsing.
 */
using GalsaNia.Quatatia.Modules.Cards;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelUpInfo
  {
    [JsonProperty("new_level")]
    public int NewLevel { get; set; }

    [JsonProperty("money_granted")]
    public int Money { get; set; }

    [JsonProperty("premium_granted")]
    public int Premium { get; set; }

    public List<VOCard> Cards { get; set; }

    public List<VOReward> Rewards { get; set; }
  }
}

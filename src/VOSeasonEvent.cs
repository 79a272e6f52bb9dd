/*
 * JSON model of a season event, holding its timing as deltas and date strings, currency progress,
 * rewards, the reward card id and buyable cards.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject, System.Serializable]
public class VOSeasonEvent
{
    public List<VOCardValue> Cards { get; set; }
    public string Currency { get; set; }
    public bool Done { get; set; }

    /// <summary>
    /// Holds the server's remaining delta, not an absolute time.
    /// </summary>
    [JsonProperty("to_delta_time")]
    public int EndTime { get; set; }
    public string Name { get; set; }

    [JsonProperty("progress")]
    public int Progress { get; set; }
    public List<VOSeasonEventReward> Rewards { get; set; }
    public string Skin { get; set; }

    [JsonProperty("from_delta_time")]
    public int StartTime { get; set; }

    [JsonProperty("from")]
    public string StartDate { get; set; }

    [JsonProperty("to")]
    public string EndDate { get; set; }

    [JsonProperty("type")]
    public int Type { get; set; }

    [JsonProperty("reward_card_id")]
    public int RewardCardId { get; set; }

    [JsonProperty("id")]
    public int Id { get; set; }

    /// <summary>
    /// A public field rather than a property; the attribute still maps it from "buyable".
    /// </summary>
    [JsonProperty("buyable")]
    public List<VOSeasonBuyableCard> BuyableCards;
}

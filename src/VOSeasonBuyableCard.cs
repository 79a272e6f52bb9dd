/*
 * JSON model of a card buyable during a season event, with per-interval and total purchase counts
 * and limits. The interval delta is anchored to the realtime clock.
 */
using Newtonsoft.Json;
using UnityEngine;

[JsonObject, System.Serializable]
public class VOSeasonBuyableCard
{
    float intervalDelta;

    [JsonProperty("buyed")]
    public int BoughtAmount { get; set; }

    [JsonProperty("buyed_total")]
    public int BoughtAmountTotal { get; set; }

    [JsonProperty("card_id")]
    public int CardId { get; set; }

    [JsonProperty("interval_delta")]
    public int IntervalDeltaTime
    {
        // A value of 90 set at realtime 10 is stored as 100. Read at 40.4, it gives 60 after
        // rounding.
        get { return Mathf.RoundToInt(intervalDelta - Time.realtimeSinceStartup); }
        set { intervalDelta = value + Time.realtimeSinceStartup; }
    }

    [JsonProperty("interval_repeat")]
    public int IntervalRepeat { get; set; }

    [JsonProperty("max")]
    public int MaxAmount { get; set; }

    [JsonProperty("max_total")]
    public int MaxAmountTotal { get; set; }
}

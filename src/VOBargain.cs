/*
 * Bargain as sent by the server: Discount multiplies the card price, and RemainingTime is the
 * seconds left, which BargainButton turns into a deadline.
 */
using Newtonsoft.Json;

[System.Serializable]
[JsonObject]
public class VOBargain
{
    [JsonProperty("faktor")] public float Discount { get; set; }

    public int Id { get; set; }

    [JsonProperty("new")] public bool IsNew { get; set; }

    [JsonProperty("next_bargain_delta_time")] public int NextBargainTime { get; set; }

    [JsonProperty("timer_delta_time")] public int RemainingTime { get; set; }

    [JsonProperty("card_id")] public int CardId { get; set; }
}

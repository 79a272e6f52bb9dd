using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

/// <summary>
/// calendar buy Response
/// </summary>
[JsonObject]
[System.Serializable]
public class BuyEventCardResponse : object
{
    [JsonProperty("data")]
    public DataDetail Data { get; set; }

    /// <summary>
    /// Gets or sets the balance objects.
    /// </summary>
    /// <value>
    /// The balance objects.
    /// </value>
    [JsonProperty("balance")]
    public Balance Balance { get; set; }

    [JsonObject]
    [System.Serializable]
    public class DataDetail
    {
        [JsonProperty("card")]
        public VOCard Card { get; set; }

        [JsonProperty("event")]
        public VOSeasonEvent Event { get; set; }
    }
}

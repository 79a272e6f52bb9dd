/*
 * JSON reply to a bargain purchase: the new balance under "balance" and the bought card under
 * "data", both applied by BargainManager.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

[JsonObject]
[System.Serializable]
public class BargainBuyResponse
{
	[JsonProperty("balance")]
    public Balance Balance
    {
        get;
        set;
    }

    [JsonProperty("data")]
    public VOCard Card
    {
        get;
        set;
    }
}

/*
 * JSON pair of a card id, read from card_id, and a value.
 */
using Newtonsoft.Json;

[JsonObject, System.Serializable]
public class VOCardValue
{
    [JsonProperty("card_id")]
    public int Id { get; set; }

    public int Value { get; set; }
}

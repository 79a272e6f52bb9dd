/*
 * Maps the JSON result flag and voting-entry data of a screenshot upload reply.
 */
using Newtonsoft.Json;

[JsonObject]
[System.Serializable]
public class UploadScreenshotResponse
{
    [JsonProperty("result")]
    public bool Success { get; set; }

    [JsonProperty("data")]
    public VotingUserData UserData { get; set; }
}

/*
 * Holds a screenshot entry from the backend's voting replies. Newtonsoft.Json maps the backend's
 * field names onto these properties.
 */
using System;
using Newtonsoft.Json;

#pragma warning disable 1591

[Serializable, JsonObject]
public class VotingUserData {
  #region Public Properties

  [JsonProperty("voted")]
  public bool AlreadyVotet { get; set; }

  [JsonProperty("date")]
  public double Date { get; set; }

  /// <summary>
  /// Has no JsonProperty. VotingManager sets it after a reply to Random or Highscore, depending on
  /// which request fetched the entry.
  /// </summary>
  public VotingHighscoreWindow.State State { get; set; }

  [JsonProperty("message")]
  public string Message { get; set; }

  [JsonProperty("votes")]
  public int Score { get; set; }

  [JsonProperty("imageData")]
  public string ScreenshotUrl { get; set; }

  [JsonProperty("shareUrl")]
  public string ShareUrl { get; set; }

  [JsonProperty("thumbnailData")]
  public string ThumbnailUrl { get; set; }

  /// <summary>
  /// VotingManager treats a value of 0 as having no screenshot to show.
  /// </summary>
  [JsonProperty("user_id")]
  public int UserId { get; set; }

  [JsonProperty("username")]
  public string UserName { get; set; }

  #endregion
}

/*
 * Wraps the backend's "voting" remote module. The constructor creates one typed call object per
 * remote method. Each public method creates a message, fills it through that call's PrepareMessage
 * with its arguments, and queues it on the remote services. Replies are not handled here: callers
 * subscribe to the public call objects' OnComplete events, as VotingManager does, and receive a
 * result of the call's type parameter.
 */
using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

public class VotingService : BaseService {
  #region Public Fields

  /// <summary>
  /// Public so that listeners can subscribe to OnComplete. Each call is typed by the shape of its
  /// reply, for example an int marker for getNextRestart and a raw JToken for the topic and the
  /// vote.
  /// </summary>
  public UpJsonCall<int> getNextRestart;
  public UpJsonCall<VotingUserData> getRandomScreenshot;
  public UpJsonCall<List<VotingUserData>> getRandomScreenshots;
  public UpJsonCall<VotingUserData> getScreenshot;
  public UpJsonCall<List<int>> getRewards;
  public UpJsonCall<List<VotingUserData>> getTopList;
  public UpJsonCall<List<VotingUserData>> getWinnersList;
  public UpJsonCall<UploadScreenshotResponse> uploadScreenshot;
  public UpJsonCall<JToken> voteScreenshot;
  public UpJsonCall<JToken> getTopic;

  #endregion

  #region Public Methods

  /// <summary>
  /// Binds every call to the "voting" module. The string given to each call is the name of the
  /// remote method, so it has to match the backend's name.
  /// </summary>
  public VotingService(IRemoteServices remoting) : base(remoting, "voting") {
    getTopList = new UpJsonCall<List<VotingUserData>>(this, "getTopList");
    getWinnersList = new UpJsonCall<List<VotingUserData>>(this, "getWinnersList");
    uploadScreenshot = new UpJsonCall<UploadScreenshotResponse>(this, "uploadScreenshot");
    voteScreenshot = new UpJsonCall<JToken>(this, "voteScreenshot");
    getRandomScreenshot = new UpJsonCall<VotingUserData>(this, "getRandomScreenshot");
    getRandomScreenshots = new UpJsonCall<List<VotingUserData>>(this, "getRandomScreenshots");
    getRewards = new UpJsonCall<List<int>>(this, "getRewards");
    getNextRestart = new UpJsonCall<int>(this, "getNextRestart");
    getScreenshot = new UpJsonCall<VotingUserData>(this, "getScreenshot");
    getTopic = new UpJsonCall<JToken>(this, "getTopic");
  }

  public void GetNextRestart() {
    var message = RemoteServices.CreateMessage();
    getNextRestart.PrepareMessage(message);
    RemoteServices.QueueMessage(getNextRestart, message);
  }

  /// <summary>
  /// Sends the user id as the only argument. VotingManager passes the current user's id to fetch
  /// the player's own screenshot.
  /// </summary>
  public void GetScreenshot(int userid) {
    var message = RemoteServices.CreateMessage();
    getScreenshot.PrepareMessage(message, userid);
    RemoteServices.QueueMessage(getScreenshot, message);
  }

  public void GetRandomScreenshot() {
    var message = RemoteServices.CreateMessage();
    getRandomScreenshot.PrepareMessage(message);
    RemoteServices.QueueMessage(getRandomScreenshot, message);
  }

  public void GetRewards() {
    var message = RemoteServices.CreateMessage();
    getRewards.PrepareMessage(message);
    RemoteServices.QueueMessage(getRewards, message);
  }

  /// <summary>
  /// start and limit page through the list and are passed on in that order. The same applies to
  /// GetWinnersList.
  /// </summary>
  public void GetTopList(int start, int limit) {
    var message = RemoteServices.CreateMessage();
    getTopList.PrepareMessage(message, start, limit);
    RemoteServices.QueueMessage(getTopList, message);
  }

  public void GetWinnersList(int start, int limit) {
    var message = RemoteServices.CreateMessage();
    getWinnersList.PrepareMessage(message, start, limit);
    RemoteServices.QueueMessage(getWinnersList, message);
  }

  /// <summary>
  /// Arguments go out in the order image data, message, hash. VotingManager supplies base64 text
  /// together with a hash of that same text.
  /// </summary>
  public void UploadScreenshot(string imageData, string msg, string hash) {
    var message = RemoteServices.CreateMessage();
    uploadScreenshot.PrepareMessage(message, imageData, msg, hash);
    RemoteServices.QueueMessage(uploadScreenshot, message);
  }

  public void VoteScreenshot(int userId, int score) {
    var message = RemoteServices.CreateMessage();
    voteScreenshot.PrepareMessage(message, userId, score);
    RemoteServices.QueueMessage(voteScreenshot, message);
  }

  public void GetRandomScreenshots() {
    var message = RemoteServices.CreateMessage();
    getRandomScreenshots.PrepareMessage(message);
    RemoteServices.QueueMessage(getRandomScreenshots, message);
  }

  public void GetTopic() {
    var message = RemoteServices.CreateMessage();
    getTopic.PrepareMessage(message);
    RemoteServices.QueueMessage(getTopic, message);
  }

  #endregion
}

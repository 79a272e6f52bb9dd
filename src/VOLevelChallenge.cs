/*
 * Level challenge data read from JSON. The remaining time is stored as an absolute deadline on the
 * real-time clock, so reading it counts down without updates.
 */
using System;
using Newtonsoft.Json;



[Serializable]
[JsonObject]
public class VOLevelChallenge
{
	int remainingTime;

	[JsonProperty("timeRemain")]
	public int RemainingTime
	{
		get
		{
			// Setting 600 at realtime 100 stores 700. Reading at realtime 250 then returns 450.
			return UnityEngine.Mathf.RoundToInt(remainingTime - UnityEngine.Time.realtimeSinceStartup);
		}
		set
		{
			remainingTime = UnityEngine.Mathf.RoundToInt((value + UnityEngine.Time.realtimeSinceStartup));
		}
	}

	[JsonProperty("levelStart")]
	public int StartLevel { get; set; }

	[JsonProperty("levelTarget")]
	public int TargetLevel { get; set; }

	[JsonProperty("xpRemain")]
	public int RemainingXp { get; set; }

	[JsonProperty("xpTarget")]
	public int TargetXp { get; set; }

	[JsonProperty("challengeId")]
	public int Id { get; set; }

}

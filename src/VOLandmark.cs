/*
 * Landmark state read from server JSON, with the reward cooldown stored as an absolute deadline on
 * the app's real-time clock.
 */
using System;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
[Newtonsoft.Json.JsonObject]
public class VOLandmark : VOParkObject
{
	/// <summary>
	/// The deadline in whole seconds since app start.
	/// </summary>
	private int deltatime;

	[JsonProperty("charges_left")]
	public int? Charges { get; set; }

	[JsonProperty("landmark_id")]
	public int LandmarkId { get; set; }

	[JsonProperty("park_id")]
	public int ParkId { get; set; }

	[JsonProperty("reward_delta_time")]
	public int RewardDeltaTime
	{
		get
		{
			// Setting 30 at time 100.4 stores 130; reading at 110.6 gives 130 - 111 = 19. After
			// the deadline it turns negative.
			return deltatime - Mathf.RoundToInt(Time.realtimeSinceStartup);
		}
		set
		{
			deltatime = Mathf.RoundToInt(Time.realtimeSinceStartup + value);
		}
	}

	[JsonProperty("reward_duration")]
	public int RewardDuration { get; set; }

	public override int TemplateId
	{
		get
		{
			// Landmarks use LandmarkId as their template id.
			return LandmarkId;
		}
	}
}

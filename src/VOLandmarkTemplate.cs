/*
 * Landmark template settings from server JSON that control rewards, recharging, price and
 * currency.
 */
using System;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json;

[Serializable]
[Newtonsoft.Json.JsonObject]
public class VOLandmarkTemplate : VOParkObjectTemplate
{
	[JsonProperty("chargeable")]
	public bool Chargeable { get; set; }

	[JsonProperty("charge_price")]
	public int ChargePrice { get; set; }

	/// <summary>
	/// Only the value "premium" selects premium currency; any other value means money.
	/// </summary>
	[JsonProperty("charge_currency")]
	public string ChargeCurrency { get; set; }

	/// <summary>
	/// Nullable; when null, the recharge text shows an empty amount.
	/// </summary>
	[JsonProperty("charges")]
	public int? Charges { get; set; }

	[JsonProperty("rewards_active")]
	public bool RewardsActive { get; set; }
}

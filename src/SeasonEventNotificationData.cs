using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;

/// <summary>
/// Data of the season event popups: localisation keys of the texts, the event with its progress
/// and rewards, the remaining time and the decoration images of the event's skin.
/// </summary>
public class SeasonEventNotificationData : StandardNotificationData
{
	public VOSeasonEvent Event { get; set; }

	public string TextString1 { get; set; }

	public string TextString2 { get; set; }

	public string TextString3 { get; set; }

	/// <summary>
	/// Seconds from now until the event ends.
	/// </summary>
	public int EndTimeDelta { get; set; }

	public int CurrencyProgress { get; set; }

	public List<VOSeasonEventReward> Rewards { get; set; }

	public string BackgroundUrl { get; set; }

	public string UpperLeftDecoUrl { get; set; }

	public string LowerLeftDecoUrl { get; set; }

	public string LowerRightDecoUrl { get; set; }
}

/*
 * Carries a finished season event's name, currency and final progress for the text, its rewards
 * for the grid, and the id used to mark it fetched.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;

public class SeasonEventFinishedNotificationData : BackendNotificationData
{
	public string Currency { get; set; }

	public int EventProgress { get; set; }

	public string EventName { get; set; }

	public int NotificationId { get; set; }

	public List<VOSeasonEventReward> Rewards { get; set; }

	public int BalanceGain { get; set; }
	public int BalancePremiumGain { get; set; }
}

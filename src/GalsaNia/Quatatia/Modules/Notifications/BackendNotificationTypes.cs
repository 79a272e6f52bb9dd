namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Type ids of server notifications, as the voting manager registers them. The ids are this
	/// client's and the server stand-in's choice (see BackendNotificationTemplate).
	/// </summary>
	public enum BackendNotificationTypes
	{
		/// <summary>
		/// The player's reward of a finished voting round.
		/// </summary>
		NOTIFICATION_VOTING_REWARD = 160
	}
}

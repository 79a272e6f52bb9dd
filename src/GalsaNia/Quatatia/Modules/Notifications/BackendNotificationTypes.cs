namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Type ids of backend notifications whose handlers register by name. The number of the voting
	/// reward (the rewards of a finished voting round) is this client's choice; no other type uses it.
	/// </summary>
	public enum BackendNotificationTypes
	{
		NOTIFICATION_VOTING_REWARD = 450
	}
}

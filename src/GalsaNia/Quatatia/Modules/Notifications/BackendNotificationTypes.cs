namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Type ids of backend notifications whose handlers register by name. The number of the voting
	/// reward is this client's choice (no other type uses it); the server stand-in sends it for the
	/// rewards of a finished voting round.
	/// </summary>
	public enum BackendNotificationTypes
	{
		NOTIFICATION_VOTING_REWARD = 450
	}
}

/// <summary>
/// Types of the server's backend notifications that are handled by name. The voting reward's
/// number is this client's choice: the server stand-in sends type 250 when it grants one.
/// </summary>
public enum BackendNotificationTypes
{
	NOTIFICATION_VOTING_REWARD = 250
}

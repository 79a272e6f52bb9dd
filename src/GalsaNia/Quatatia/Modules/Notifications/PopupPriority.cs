namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Order of queued popups: a higher value is shown first; unset (0) comes last.
	/// </summary>
	public enum PopupPriority
	{
		PRIORITY_EMAIL_REMINDER = 10,
		PRIORITY_NEW_TASKS = 20,
		PRIORITY_EXTERNAL = 30,
		PRIORITY_LEVELUP = 40,
		PRIORITY_USER_INTERACTION = 50
	}
}

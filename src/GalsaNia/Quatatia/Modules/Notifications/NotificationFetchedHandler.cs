namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Runs once the server has marked a notification fetched.
	/// </summary>
	public delegate void NotificationFetchedHandler();
}

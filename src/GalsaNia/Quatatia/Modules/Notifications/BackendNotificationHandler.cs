using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Builds the popup of a server notification of one type.
	/// </summary>
	public delegate NotificationConfig BackendNotificationHandler(VOBackendNotification notification);
}

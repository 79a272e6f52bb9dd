using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Fetches the server's notifications, shows them through the handler registered for their
	/// type and marks them fetched.
	/// </summary>
	public interface IBackendNotificationManager
	{
		void SetNotificationFetched(int id);

		void SetNotificationFetched(int id, Dictionary<string, object> param);

		void SetNotificationFetched(int id, Dictionary<string, object> param, NotificationFetchedHandler onFetched);

		void AddNotificationHandler(int type, BackendNotificationHandler handler);
	}
}

using Alvario.Modules.Core;

namespace Alvario.Modules.Notifications
{
	/// <summary>
	/// Local (device) notifications: schedule, cancel and clear them.
	/// </summary>
	public interface INotificationModule : IModule
	{
		void ScheduleLocalNotification( AlvarioNotification notification );

		void CancelLocalNotification( AlvarioNotification notification );

		void CancelAllLocalNotifications();

		void ClearAllNotifications();
	}
}

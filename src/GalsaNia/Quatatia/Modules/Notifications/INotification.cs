using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// An open popup as its buttons and callbacks see it.
	/// </summary>
	public interface INotification
	{
		/// <summary>
		/// The data the popup was opened with.
		/// </summary>
		INotificationData GetData();

		/// <summary>
		/// Closes the popup the regular way (a close animation may run first).
		/// </summary>
		void Close();

		/// <summary>
		/// Closes the popup at once, without animation.
		/// </summary>
		void CloseInstant();

		/// <summary>
		/// Called by the popup manager once the popup's object exists: shows the data and adds the
		/// buttons.
		/// </summary>
		void Setup(PopupManager manager, INotificationData data, IEnumerable<NotificationButton> buttons);

		/// <summary>
		/// Called by the popup manager when it has removed the popup.
		/// </summary>
		void OnClosed();
	}
}

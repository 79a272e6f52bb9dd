using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
	/// <summary>
	/// A popup that shows a notification of the server. Closing it marks the notification fetched,
	/// so the server does not send it again.
	/// </summary>
	public abstract class BackendNotification<T> : AbstractNotification<T> where T : BackendNotificationData
	{
		protected IBackendNotificationManager _manager;

		/// <summary>
		/// Id of the server's notification.
		/// </summary>
		public int Id { get; private set; }

		public override void Close()
		{
			SetFetched();
			base.Close();
		}

		protected override void registerServices()
		{
			base.registerServices();
			_manager = _serviceLocator.GetService<IBackendNotificationManager>();
		}

		/// <summary>
		/// Takes the notification's id and the callback its closing runs (a trade's popup refreshes
		/// slots and parts then).
		/// </summary>
		protected override void ProcessData(T data)
		{
			Id = data.Id;
			_onClose = data.OnClose;
		}

		protected virtual void SetFetched()
		{
			_manager.SetNotificationFetched(Id);
		}
	}
}

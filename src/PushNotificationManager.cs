using System;
using Alvario.Modules.Core;
using Alvario.Modules.Notifications;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Services;

/// <summary>
/// Turns PushNotificationMessages into local notifications of the registered notification module:
/// Add schedules one for Seconds from now (replacing the one of the same type), Cancel removes the
/// scheduled ones, Clear removes those already shown. Without a module the messages are ignored.
/// </summary>
public class PushNotificationManager : InitializableService
{
	#region Constructors

	public PushNotificationManager( IMessageBus messageBus ) : base( messageBus )
	{
	}

	#endregion


	#region Protected Methods

	protected override void InitializeSelf()
	{
		AddSubscribtionForCleanup( _bus.Subscribe<PushNotificationMessage>( OnPushNotification ) );
		IsInitializedSelf = true;
	}

	#endregion


	#region Private Methods

	private void OnPushNotification( PushNotificationMessage message )
	{
		INotificationModule module = ModuleManager.GetModule<INotificationModule>();
		if ( module == null )
		{
			return;
		}
		switch ( message.Action )
		{
			case PushNotificationMessage.ActionType.Add:
				module.ScheduleLocalNotification( new UniqueNotification
				{
					RequestCode = (uint)message.Type,
					FireDateTime = DateTime.Now.AddSeconds( message.Seconds ),
					ActionButtonText = Loca.Get( "push_notification_title" ),
					NotificationText = Loca.Get( "push_notification_" + message.Type.ToString().ToLowerInvariant() ),
					Vibrate = true
				} );
				break;
			case PushNotificationMessage.ActionType.Cancel:
				if ( message.Type == PushNotificationMessage.PushNotificationType.All )
				{
					module.CancelAllLocalNotifications();
				}
				else
				{
					module.CancelLocalNotification( new AlvarioNotification { RequestCode = (uint)message.Type } );
				}
				break;
			case PushNotificationMessage.ActionType.Clear:
				module.ClearAllNotifications();
				break;
		}
	}

	#endregion
}

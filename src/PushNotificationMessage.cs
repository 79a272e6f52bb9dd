using GalsaNia.Core.Messages;

/// <summary>
/// Asks for a local push notification to be scheduled (Add, due after Seconds), or for all of
/// them to be cancelled or cleared.
/// </summary>
public class PushNotificationMessage : MessageBase
{
	#region Nested Types

	public enum ActionType
	{
		Add,
		Cancel,
		Clear
	}

	/// <summary>
	/// The login reminders are named by the day they fire on; their values are the request codes
	/// of the notification module (1 to 20).
	/// </summary>
	public enum PushNotificationType
	{
		All = 0,
		LoginReminder1 = 1,
		LoginReminder2 = 2,
		LoginReminder3 = 3,
		LoginReminder5 = 5,
		LoginReminder7 = 7,
		LoginReminder10 = 10,
		LoginReminder14 = 14,
		LoginReminder60 = 20
	}

	#endregion


	#region Properties

	public ActionType Action { get; private set; }

	public PushNotificationType Type { get; private set; }

	public float Seconds { get; private set; }

	#endregion


	#region Constructors

	public PushNotificationMessage( object sender, ActionType action, PushNotificationType type, float seconds ) : base( sender )
	{
		Action = action;
		Type = type;
		Seconds = seconds;
	}

	#endregion
}

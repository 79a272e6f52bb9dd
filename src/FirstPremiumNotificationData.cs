/*
 * Notification data with fixed values: empty title and content, user-interaction priority, shown
 * in foreign parks but not while a window is open. Every setter discards its value, so only Delay
 * is actually stored.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public class FirstPremiumNotificationData : INotificationData
{
	public string Title
	{
		get
		{
			return string.Empty;
		}
		set
		{
		}
	}

	public string Content
	{
		get
		{
			return string.Empty;
		}
		set
		{
		}
	}

	public int Delay { get; set; }

	public PopupPriority Priority
	{
		get
		{
			return PopupPriority.PRIORITY_USER_INTERACTION;
		}
		set
		{
		}
	}

	public bool ShowInForeignPark
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public bool ShowWhenWindowOpen
	{
		get
		{
			return false;
		}
	}

	public FirstPremiumNotificationData()
	{
	}
}

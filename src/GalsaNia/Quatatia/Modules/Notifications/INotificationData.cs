namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Data of a popup: its texts and the rules the popup queue applies to it.
	/// </summary>
	public interface INotificationData
	{
		string Title { get; set; }

		string Content { get; set; }

		/// <summary>
		/// Higher values are shown first.
		/// </summary>
		PopupPriority Priority { get; set; }

		/// <summary>
		/// False keeps the popup queued while the player visits a friend's park.
		/// </summary>
		bool ShowInForeignPark { get; set; }

		/// <summary>
		/// False keeps the popup queued while a window is open.
		/// </summary>
		bool ShowWhenWindowOpen { get; }

		/// <summary>
		/// Seconds to wait before the popup may be shown.
		/// </summary>
		int Delay { get; set; }
	}
}

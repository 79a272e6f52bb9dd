using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// The day-by-day friend job log was fetched, newest day first.
	/// </summary>
	public class FriendStarLogEntriesChangedMessage : MessageBase
	{
		public FriendStarLogEntriesChangedMessage(object sender, VOFriendStarLogEntry[] entries)
			: base(sender)
		{
			Entries = entries;
		}

		public VOFriendStarLogEntry[] Entries { get; private set; }
	}
}

using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// The number of unread mails was fetched.
	/// </summary>
	public class FriendMessagesCountedMessage : MessageBase
	{
		public FriendMessagesCountedMessage(object sender, int count)
			: base(sender)
		{
			Count = count;
		}

		public int Count { get; private set; }
	}
}

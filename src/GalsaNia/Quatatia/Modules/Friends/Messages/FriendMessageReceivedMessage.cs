using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// One mail was fetched (and so marked read).
	/// </summary>
	public class FriendMessageReceivedMessage : MessageBase
	{
		public FriendMessageReceivedMessage(object sender, IFriendMessage message)
			: base(sender)
		{
			Message = message;
		}

		public IFriendMessage Message { get; private set; }
	}
}

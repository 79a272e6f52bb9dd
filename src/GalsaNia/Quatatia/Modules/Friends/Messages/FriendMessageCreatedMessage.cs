using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// A mail was sent, or failed with the given result.
	/// </summary>
	public class FriendMessageCreatedMessage : MessageBase
	{
		public FriendMessageCreatedMessage(object sender, CreateMessageResult result)
			: base(sender)
		{
			Result = result;
		}

		public CreateMessageResult Result { get; private set; }
	}
}

using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// An invite by name was answered by the server (sent or not).
	/// </summary>
	public class FriendInvitedMessage : MessageBase
	{
		public FriendInvitedMessage(object sender)
			: base(sender)
		{
		}
	}
}

using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// A friend was removed.
	/// </summary>
	public class FriendRemovedMessage : MessageBase
	{
		public FriendRemovedMessage(object sender)
			: base(sender)
		{
		}
	}
}

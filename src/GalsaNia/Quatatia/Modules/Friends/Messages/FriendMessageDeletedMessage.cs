using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// One mail (MessageId) or several (MessageIds) were deleted.
	/// </summary>
	public class FriendMessageDeletedMessage : MessageBase
	{
		public FriendMessageDeletedMessage(object sender)
			: base(sender)
		{
		}

		public int MessageId { get; set; }

		public int[] MessageIds { get; set; }
	}
}

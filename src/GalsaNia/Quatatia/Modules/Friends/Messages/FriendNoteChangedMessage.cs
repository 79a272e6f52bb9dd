using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// A note on a friend was saved.
	/// </summary>
	public class FriendNoteChangedMessage : MessageBase
	{
		public FriendNoteChangedMessage(object sender)
			: base(sender)
		{
		}
	}
}

/*
 * Carries one fetched page with its paging figures, all set once in the constructor and read-only
 * outside it.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// A page of the inbox or outbox was fetched.
	/// </summary>
	public class FriendMessagesChangedMessage : MessageBase
	{
		public FriendMessagesChangedMessage(object sender, IEnumerable<IFriendMessage> messages, MessageBoxType messageBox, int offset, int total)
			: base(sender)
		{
			Messages = messages;
			MessageBox = messageBox;
			Offset = offset;
			Total = total;
		}

		public IEnumerable<IFriendMessage> Messages { get; private set; }

		/// <summary>
		/// Listeners filter on this; FriendsWindow drops any page that is not from the inbox.
		/// </summary>
		public MessageBoxType MessageBox { get; private set; }

		public int Offset { get; private set; }

		public int Total { get; private set; }
	}
}

using System;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// A mail between friends; Correspondent is the other side (the sender in the inbox, the
	/// receiver in the outbox).
	/// </summary>
	public interface IFriendMessage
	{
		int Id { get; }

		string Sender { get; }

		string Receiver { get; }

		string Correspondent { get; }

		FriendMessageState Type { get; }

		DateTime Created { get; }

		string Title { get; }

		string Data { get; }

		MessageBoxType MessageBox { get; }
	}
}

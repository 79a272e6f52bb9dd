using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// The friend list was fetched; FriendJobs is the number of open friend jobs over all friends.
	/// </summary>
	public class FriendsChangedMessage : MessageBase
	{
		public FriendsChangedMessage(object sender, IEnumerable<IFriend> friends, int total, int friendJobs)
			: base(sender)
		{
			Friends = friends;
			Total = total;
			FriendJobs = friendJobs;
		}

		public IEnumerable<IFriend> Friends { get; private set; }

		public int Total { get; private set; }

		public int FriendJobs { get; private set; }
	}
}

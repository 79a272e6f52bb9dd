using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// The trade partners (accepted friends) were fetched.
	/// </summary>
	public class BuddiesChangedMessage : MessageBase
	{
		public BuddiesChangedMessage(object sender, IEnumerable<Buddy> friends)
			: base(sender)
		{
			Friends = friends;
		}

		public IEnumerable<Buddy> Friends { get; private set; }
	}
}

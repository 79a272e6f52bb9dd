using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.User.Messages
{
	/// <summary>
	/// Hands XP granted by a server reply to the user level provider.
	/// </summary>
	public class XpReceivedMessage : MessageBase
	{
		public XpReceivedMessage(object sender, ReceivedXp receivedXp) : base(sender)
		{
			ReceivedXp = receivedXp;
		}

		public ReceivedXp ReceivedXp { get; private set; }
	}
}

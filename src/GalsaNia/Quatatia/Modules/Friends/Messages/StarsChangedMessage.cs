using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
	/// <summary>
	/// The player's friendship star total was fetched.
	/// </summary>
	public class StarsChangedMessage : MessageBase
	{
		public StarsChangedMessage(object sender, float stars)
			: base(sender)
		{
			Stars = stars;
		}

		public float Stars { get; private set; }
	}
}

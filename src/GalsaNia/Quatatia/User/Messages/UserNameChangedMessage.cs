using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.DataTransfer;

namespace GalsaNia.Quatatia.User.Messages
{
	/// <summary>
	/// The server's answer to a rename: Response.State tells why it failed.
	/// </summary>
	public class UserNameChangedMessage : MessageBase
	{
		public UserNameChangedMessage( object sender, ChangeUserNameResponse response ) : base( sender )
		{
			Response = response;
		}

		public ChangeUserNameResponse Response { get; private set; }
	}
}

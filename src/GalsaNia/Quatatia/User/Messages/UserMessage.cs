using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.User.Messages
{
	/// <summary>
	/// Published once the user is logged in and the account and level are known.
	/// </summary>
	public class UserMessage : MessageBase
	{
		public UserMessage( object sender ) : base( sender )
		{
		}
	}
}

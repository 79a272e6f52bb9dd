using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Published before a restart: every InitializableService drops its cleanup subscriptions,
	/// runs DeInitializeSelf and counts as not initialised until the next InitializeAll.
	/// </summary>
	public class DeInitializeApplicationMessage : MessageBase
	{
		public DeInitializeApplicationMessage( object sender ) : base( sender )
		{
		}
	}
}

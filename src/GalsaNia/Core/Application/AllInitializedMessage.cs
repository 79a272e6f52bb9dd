using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Published by the initializer once every registered initializable reports IsInitialized
	/// after InitializeAll.
	/// </summary>
	public class AllInitializedMessage : MessageBase
	{
		public AllInitializedMessage( object sender ) : base( sender )
		{
		}
	}
}

using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trash
{
	/// <summary>
	/// Trash of the park. The park simulation reports the trash in the park and no caller asks
	/// this manager for more, so it has nothing to load and is ready at once.
	/// </summary>
	public class TrashManager : InitializableService
	{
		#region Constructors

		public TrashManager( IMessageBus messageBus ) : base( messageBus )
		{
		}

		#endregion


		#region Protected Methods

		protected override void InitializeSelf()
		{
			IsInitializedSelf = true;
		}

		#endregion
	}
}

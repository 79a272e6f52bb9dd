using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;

/// <summary>
/// Rating of the game by the player. Bootstrap creates it with the other managers; no caller asks
/// it for anything, so it has nothing to load and is ready at once.
/// </summary>
public class RatingManager : InitializableService
{
	#region Constructors

	public RatingManager( IMessageBus messageBus ) : base( messageBus )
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

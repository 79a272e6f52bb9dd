using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// The construction state of a building: the building's saved data, whose "constructionsite"
	/// component is drawn while it is under construction.
	/// </summary>
	public class ConstructionModule : IGameEntityModule
	{
		#region Constructor

		public ConstructionModule(VOBuilding data, GameEntity owner, IMessageBus messageBus, ExecutionBatchManager executionBatchManager)
		{
			Data = data;
			Owner = owner;
		}

		#endregion

		#region Public Members

		public GameEntity Owner { get; set; }

		public VOBuilding Data { get; private set; }

		#endregion
	}
}

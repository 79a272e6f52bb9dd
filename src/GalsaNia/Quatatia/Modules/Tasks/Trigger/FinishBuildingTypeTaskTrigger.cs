/*
 * Fires once for each GameEntityFinishedMessage whose building template has the given
 * building_type.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the buildings of one building type whose construction finished.
	/// </summary>
	public class FinishBuildingTypeTaskTrigger : GameEntityTaskTrigger<GameEntityFinishedMessage>
	{
		private readonly string _buildingType;

		/// <summary>
		/// With onlyWithXp false, the base never filters on XpGained, so every finished building of
		/// the type can count.
		/// </summary>
		public FinishBuildingTypeTaskTrigger(IMessageBus bus, string buildingType) : base(bus, false)
		{
			_buildingType = buildingType;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			return GetTemplate<VOBuildingTemplate, VOBuilding>(entity) is VOBuildingTemplate template && template.building_type == _buildingType;
		}
	}
}

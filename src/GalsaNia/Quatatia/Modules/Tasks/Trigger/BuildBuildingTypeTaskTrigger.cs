/*
 * Fires once per built building whose template's building_type equals the given string. By
 * default, builds that gained no experience are skipped.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Counts the buildings built of one building type (shop, toilet ...).
	/// </summary>
	public class BuildBuildingTypeTaskTrigger : GameEntityTaskTrigger<GameEntityBuiltMessage>
	{
		private readonly string _buildingType;

		public BuildBuildingTypeTaskTrigger(IMessageBus bus, string buildingType, bool onlyWithXp = true) : base(bus, onlyWithXp)
		{
			_buildingType = buildingType;
		}

		protected override bool Matches(GameEntity entity, ParkObjectDataProvider data)
		{
			// GetTemplate yields null for entities without the building-typed data module, so
			// non-buildings fail the pattern match and never count.
			return GetTemplate<VOBuildingTemplate, VOBuilding>(entity) is VOBuildingTemplate template && template.building_type == _buildingType;
		}
	}
}

using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// The number of different buildings (cards) in the park of one building type.
	/// </summary>
	public class BuildNewBuildingProgress : ParkObjectTaskProgress
	{
		private readonly string _buildingType;

		public BuildNewBuildingProgress(IEntityManager entityManager, string buildingType) : base(entityManager)
		{
			_buildingType = buildingType;
		}

		public override float GetCount()
		{
			return GetObjects(GameEntityTypeZoo.BUILDINGS).Where(each => each is ParkObjectDataProvider<VOBuildingTemplate, VOBuilding> building && building.Template.building_type == _buildingType).Select(each => each.CardId).Distinct().Count();
		}
	}
}

using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Data provider of a park building (food stand, toilet, souvenir shop, trash ...). Its
	/// building type is the service it offers: the job of that name is always there for workers
	/// in range.
	/// </summary>
	public class BuildingDataProvider : ParkObjectDataProvider<VOBuildingTemplate, VOBuilding>, IJobProvider
	{
		#region Constructor

		public BuildingDataProvider(GameEntity owner, VOBuildingTemplate template, VOBuilding data, ExecutionBatchManager executionBatchManager)
			: base(owner, template, data, GameEntityTypeZoo.BUILDINGS, executionBatchManager)
		{
			createAction = "createBuilding";
			updateAction = "updateBuilding";
			removalAction = "removeBuilding";
		}

		#endregion

		#region Public Methods

		public bool HasJob(JobType jobType)
		{
			return Owner != null && template.building_type != null && jobType.Name == template.building_type.TypeString;
		}

		/// <summary>
		/// Serving is instant and needs no server call.
		/// </summary>
		public void DoJob(JobType jobType)
		{
		}

		/// <summary>
		/// A unit step from the worker's cell toward the closest cell of the building.
		/// </summary>
		public Cell GetJobDirection(Cell directionFrom)
		{
			Cell closest = Owner.Spatial.OccupiedCells.GetClosest(directionFrom);
			return Cell.GetCell(System.Math.Sign(closest.X - directionFrom.X), System.Math.Sign(closest.Y - directionFrom.Y));
		}

		#endregion
	}
}

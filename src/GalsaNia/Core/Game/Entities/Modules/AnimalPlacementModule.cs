using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// Placement of an animal: it must stand inside a valid enclosure, off its fence and off the
	/// other units the enclosure holds.
	/// </summary>
	class AnimalPlacementModule : IPlacableModule
	{
		#region Private Members

		private readonly GameEntity _entity;

		#endregion

		#region Constructor

		public AnimalPlacementModule(GameEntity entity)
		{
			_entity = entity;
		}

		#endregion

		#region Public Methods

		public IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons)
		{
			var container = FindEnclosure(_entity.Spatial.OccupiedCells);
			if (container == null || !container.IsValidEnclosure())
			{
				reasons = Enumerable.Repeat(NotPlacableReason.NoEnclosure, 1);
				return _entity.Spatial.OccupiedCells;
			}

			return container.GetInvalidCells(_entity, out reasons);
		}

		/// <summary>
		/// Checks the footprint as if its anchor stood on the given cell: every shifted cell must
		/// be an inner cell of the enclosure found there.
		/// </summary>
		public bool AnyInvalidCellsAt(Cell cell)
		{
			int dx = cell.X - _entity.Spatial.Cell.X;
			int dy = cell.Y - _entity.Spatial.Cell.Y;
			var shifted = _entity.Spatial.OccupiedCells.Select(each => each.Translated(dx, dy)).ToList();

			var container = FindEnclosure(shifted);
			if (container == null || !container.IsValidEnclosure())
			{
				return true;
			}

			var inner = container.GetInnerCells();
			return shifted.Any(each => !inner.Contains(each));
		}

		public IEnumerable<Cell> GetOccupiedCells()
		{
			return _entity.Spatial.OccupiedCells;
		}

		#endregion

		#region Private Methods

		private EnclosureContainerModule FindEnclosure(IEnumerable<Cell> cells)
		{
			return cells.SelectMany(each => _entity.EntityManager.GetNonGroundEntitiesAt(each))
				.SelectMany(each => each.GetModules<EnclosureContainerModule>())
				.FirstOrDefault();
		}

		#endregion
	}
}

using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities.Modules
{
	/// <summary>
	/// Spatial state of a walking character: it occupies only the cell it stands on and flipping
	/// only turns its sprite.
	/// </summary>
	public class SimpleSpatialModule : SpatialModule
	{
		public SimpleSpatialModule(GameEntity owner) : base(owner)
		{
		}

		protected override void UpdateOccupiedCells()
		{
			base.UpdateOccupiedCells();
			OccupiedCells.Clear();
			OccupiedCells.Add(Cell);
		}
	}
}

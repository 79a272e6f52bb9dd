using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Jobs
{
	/// <summary>
	/// Offers the jobs of a park object to workers within range of its spot cells (given relative
	/// to the object's cell): the provider is registered at every cell at most range cells away
	/// from a spot, and moves with the object. The factories add it to objects of the park being
	/// played only.
	/// </summary>
	public class RangedJobProviderModule : IGameEntityModule, ISpatialStateListener
	{
		#region Private Members

		private readonly IJobProviderRegistry _registry;
		private readonly IEnumerable<Cell> _spots;
		private readonly int _range;
		private readonly IJobProvider _provider;
		private readonly List<Cell> _registered = new List<Cell>();
		private GameEntity _owner;

		#endregion

		#region Constructor

		public RangedJobProviderModule(IInstanceManager instanceManager, IJobProviderRegistry registry, IEnumerable<Cell> spots, int range, IJobProvider provider)
		{
			_registry = registry;
			_spots = spots;
			_range = range;
			_provider = provider;
		}

		#endregion

		#region Public Members

		public GameEntity Owner
		{
			get { return _owner; }
			set
			{
				_owner = value;
				UpdateCells();
			}
		}

		#endregion

		#region Public Methods

		public void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
		{
			UpdateCells();
		}

		public void OnSpatialFlipped(IEnumerable<Cell> oldOccupiedCells)
		{
			UpdateCells();
		}

		public void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
		{
			UpdateCells();
		}

		#endregion

		#region Private Methods

		private void UpdateCells()
		{
			foreach (var cell in _registered)
			{
				_registry.Unregister(cell, _provider);
			}
			_registered.Clear();

			if (_owner == null || _owner.Spatial == null || _owner.Spatial.Cell == null || _spots == null)
			{
				return;
			}

			var origin = _owner.Spatial.Cell;
			var cells = new HashSet<Cell>();
			foreach (var spot in _spots)
			{
				for (int dx = -_range; dx <= _range; dx++)
				{
					for (int dy = -_range; dy <= _range; dy++)
					{
						cells.Add(Cell.GetCell(origin.X + spot.X + dx, origin.Y + spot.Y + dy));
					}
				}
			}

			foreach (var cell in cells)
			{
				_registry.Register(cell, _provider);
			}
			_registered.AddRange(cells);
		}

		#endregion
	}
}

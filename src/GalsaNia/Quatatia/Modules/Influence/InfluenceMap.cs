/*
 * Keeps three dictionaries in step: each source's cells, each source's data, and each cell's
 * sources. SetSource and RemoveSource update them together, and GetInfluence sums a cell's sources
 * at read time.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Influence
{
	/// <summary>
	/// Influence sources by cell. Only sources whose entity is in a park (has an entity manager)
	/// count, so removed objects stop influencing at once.
	/// </summary>
	public class InfluenceMap : IInfluenceMap
	{
		private readonly Dictionary<InfluenceModule, List<Cell>> _cellsBySource = new Dictionary<InfluenceModule, List<Cell>>();
		private readonly Dictionary<InfluenceModule, InfluenceData> _dataBySource = new Dictionary<InfluenceModule, InfluenceData>();
		private readonly Dictionary<Cell, List<InfluenceModule>> _sourcesByCell = new Dictionary<Cell, List<InfluenceModule>>();

		public void SetSource(InfluenceModule source, InfluenceData data, IEnumerable<Cell> cells)
		{
			// Clearing the earlier entry first lets a repeated SetSource replace the source's
			// cells rather than add to them.
			RemoveSource(source);
			_dataBySource[source] = data;
			// Distinct stops a cell listed twice from holding the source twice, which would double
			// its share in GetInfluence.
			var list = cells.Distinct().ToList();
			_cellsBySource[source] = list;
			foreach (var cell in list)
			{
				List<InfluenceModule> sources;
				if (!_sourcesByCell.TryGetValue(cell, out sources))
				{
					sources = new List<InfluenceModule>();
					_sourcesByCell[cell] = sources;
				}

				sources.Add(source);
			}
		}

		public void RemoveSource(InfluenceModule source)
		{
			List<Cell> cells;
			if (_cellsBySource.TryGetValue(source, out cells))
			{
				foreach (var cell in cells)
				{
					_sourcesByCell[cell].Remove(source);
				}

				_cellsBySource.Remove(source);
				_dataBySource.Remove(source);
			}
		}

		public IInfluenceData GetInfluence(Cell cell)
		{
			var result = new InfluenceData();
			List<InfluenceModule> sources;
			if (_sourcesByCell.TryGetValue(cell, out sources))
			{
				foreach (var source in sources.Where(each => each.Owner != null && each.Owner.IsInPark))
				{
					var data = _dataBySource[source];
					foreach (var jobType in data.JobTypes)
					{
						// Unset types read as 0, so two sources giving one job type 2 and 3 sum to
						// 5, and a type that no source sets stays absent from the result.
						result[jobType] = result[jobType] + data[jobType];
					}
				}
			}

			return result;
		}
	}
}

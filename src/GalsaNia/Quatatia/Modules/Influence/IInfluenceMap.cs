using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Influence
{
	/// <summary>
	/// The influence of park objects on the cells around them.
	/// </summary>
	public interface IInfluenceMap
	{
		/// <summary>
		/// Sets the cells a source influences (replacing earlier ones of that source).
		/// </summary>
		void SetSource(InfluenceModule source, InfluenceData data, IEnumerable<Cell> cells);

		void RemoveSource(InfluenceModule source);

		/// <summary>
		/// The summed influence of every source that reaches the cell.
		/// </summary>
		IInfluenceData GetInfluence(Cell cell);
	}
}

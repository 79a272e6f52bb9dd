using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The paths (ground) of one park within the park's bounds.
	/// </summary>
	public interface IPathManager
	{
		/// <summary>
		/// The attachment (ground) templates the paths are built from.
		/// </summary>
		void SetTemplates(IEnumerable<VOAttachementTemplate> templates);

		void ResizePark(int cellX, int cellY, int cellWidth, int cellHeight);

		/// <summary>
		/// Makes the park's saved paths ({x:{y:{prototype_id}}}) into ground entities.
		/// </summary>
		void LoadPaths(VOSortedPaths paths);

		/// <summary>
		/// Whether the cell lies on a path or outside the park.
		/// </summary>
		bool IsBlocked(Cell cell);

		void DeInitialize();
	}
}

using System.Collections.Generic;
using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Modules.Jobs
{
	/// <summary>
	/// Knows which job providers can be served from which cell.
	/// </summary>
	public interface IJobProviderRegistry
	{
		void Register(Cell cell, IJobProvider provider);

		void Unregister(Cell cell, IJobProvider provider);

		IEnumerable<IJobProvider> GetJobProvidersAt(Cell cell);
	}
}

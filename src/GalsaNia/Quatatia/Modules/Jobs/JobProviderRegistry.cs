/*
 * Maps each cell to the providers registered there. Register skips duplicates, so a provider is
 * listed at most once per cell. Unregister of an unknown cell or provider does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Modules.Jobs
{
	/// <summary>
	/// Job providers by the cells they can be served from.
	/// </summary>
	public class JobProviderRegistry : IJobProviderRegistry
	{
		private readonly Dictionary<Cell, List<IJobProvider>> _providers = new Dictionary<Cell, List<IJobProvider>>();

		public void Register(Cell cell, IJobProvider provider)
		{
			List<IJobProvider> list;
			if (!_providers.TryGetValue(cell, out list))
			{
				list = new List<IJobProvider>();
				_providers[cell] = list;
			}

			if (!list.Contains(provider))
			{
				list.Add(provider);
			}
		}

		public void Unregister(Cell cell, IJobProvider provider)
		{
			List<IJobProvider> list;
			if (_providers.TryGetValue(cell, out list))
			{
				list.Remove(provider);
			}
		}

		public IEnumerable<IJobProvider> GetJobProvidersAt(Cell cell)
		{
			List<IJobProvider> list;
			// A copy is returned so callers can register or unregister while they iterate. Lists
			// emptied by Unregister stay in the dictionary and give an empty result.
			return _providers.TryGetValue(cell, out list) ? list.ToList() : Enumerable.Empty<IJobProvider>();
		}
	}
}

/*
 * Store of component definitions keyed by id; Add passes each entry to the base AddDefinition.
 */
using GalsaNia.Core.Resources;

namespace GalsaNia.Quatatia.Park
{
	public class GameComponentRepository : Definitions<string, GameObjectComponentDefinition>
	{
		public GameComponentRepository() : base()
		{
		}
		
		public void Add(string key, GameObjectComponentDefinition comp)
		{
			this.AddDefinition(key, comp);
		}
	}
}

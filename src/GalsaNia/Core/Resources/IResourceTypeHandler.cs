using System.Collections;

namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Turns the loaded data of one resource type into what the game uses (a repository entry,
	/// further manifest entries ...). Runs as a coroutine of the loader.
	/// </summary>
	public interface IResourceTypeHandler
	{
		IEnumerator Handle( ResourceDefinition def, object data );
	}
}

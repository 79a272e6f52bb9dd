namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Reads manifest files: their resource entries go to the resource manager, and the whole
	/// graph to every registered graph loader.
	/// </summary>
	public interface IManifestLoader
	{
		void LoadManifest( string text );

		void AddGraphLoader( IGraphLoader loader );
	}
}

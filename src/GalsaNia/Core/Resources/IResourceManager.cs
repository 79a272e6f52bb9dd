namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Knows the resources of the manifests and loads them through their loader into their type
	/// handler.
	/// </summary>
	public interface IResourceManager
	{
		/// <summary>
		/// True once every preload resource known so far is loaded.
		/// </summary>
		bool IsPreloadDone { get; }

		void AddResourceLoader( string name, IResourceLoader loader );

		void AddResourceTypeHandler( string type, IResourceTypeHandler handler );

		/// <summary>
		/// Registers a definition; a preload definition starts loading at once.
		/// </summary>
		void AddResourceDefinition( ResourceDefinition def );

		/// <summary>
		/// Loads the named resource (once); an unknown name is ignored.
		/// </summary>
		void LoadResource( string name );
	}
}

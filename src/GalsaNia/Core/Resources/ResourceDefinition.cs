namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// One resource entry of a manifest: which loader fetches it from where, and which type handler
	/// takes the loaded data.
	/// </summary>
	public class ResourceDefinition
	{
		public string name;

		/// <summary>
		/// The name of the type handler (sound, texture, sprite, prefab, manifest ...).
		/// </summary>
		public string type;

		/// <summary>
		/// The name of the loader (resources, allresources, cdn).
		/// </summary>
		public string loader;

		/// <summary>
		/// The path the loader reads, below its own root.
		/// </summary>
		public string location;

		public bool isAssetBundle;

		/// <summary>
		/// Loaded before IResourceManager.IsPreloadDone turns true.
		/// </summary>
		public bool preload;

		public ResourceState state;

		public IResourceTypeHandler typeHandler;
	}
}

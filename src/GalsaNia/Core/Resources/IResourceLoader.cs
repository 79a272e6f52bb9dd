namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Fetches the data of a resource and passes it to the definition's type handler.
	/// </summary>
	public interface IResourceLoader
	{
		void LoadResource( ResourceDefinition def );
	}
}

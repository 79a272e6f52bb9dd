namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Where a resource is on its way from its loader to its type handler.
	/// </summary>
	public enum ResourceState
	{
		Unloaded,
		Enqueued,
		Loaded
	}
}

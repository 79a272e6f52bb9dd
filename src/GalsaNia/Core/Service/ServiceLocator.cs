namespace GalsaNia.Core.Service
{
	/// <summary>
	/// The global service locator. Bootstrap sets it before any service is created, because
	/// services look it up statically.
	/// </summary>
	public static class ServiceLocator
	{
		public static IServiceLocator Instance { get; set; }
	}
}

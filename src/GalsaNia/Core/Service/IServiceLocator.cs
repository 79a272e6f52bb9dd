using System;

namespace GalsaNia.Core.Service
{
	/// <summary>
	/// Gives the one instance of a service or manager, creating it on first use.
	/// </summary>
	public interface IServiceLocator
	{
		T GetService<T>();

		object GetService( Type type );
	}
}

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Starts every registered initializable, phase by phase; publishes AllInitializedMessage once
	/// all of them report IsInitialized.
	/// </summary>
	public interface IInitializer
	{
		/// <summary>
		/// order sorts initializables of the same phase (lower first; equal keeps registration
		/// order). Registering the same object again does nothing.
		/// </summary>
		void RegisterInitializable( IInitializable initializable, int order );

		void InitializeAll();
	}
}

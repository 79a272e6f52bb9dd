namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Something the initializer starts. InitPhase is called once for every phase, in phase
	/// order; IsInitialized reports when its own start has finished.
	/// </summary>
	public interface IInitializable
	{
		InitPriority Priority { get; }

		bool IsInitialized { get; }

		void InitPhase( InitPriority phase );
	}
}

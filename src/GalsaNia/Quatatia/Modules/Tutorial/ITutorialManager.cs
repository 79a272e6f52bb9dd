namespace GalsaNia.Quatatia.Modules.Tutorial
{
	/// <summary>
	/// The tutorial the player is in, if any.
	/// </summary>
	public interface ITutorialManager
	{
		bool InTutorial { get; }

		/// <summary>
		/// The first unfinished tutorial; null when none.
		/// </summary>
		TutorialProgress Current { get; }
	}
}

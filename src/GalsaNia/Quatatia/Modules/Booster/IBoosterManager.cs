namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// The boosters the player has to open.
	/// </summary>
	public interface IBoosterManager
	{
		int Count { get; }

		/// <summary>
		/// Reads the count again from the server (e.g. after a booster reward).
		/// </summary>
		void GetBoosterCount();
	}
}

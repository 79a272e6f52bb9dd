namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// The player's level and experience: Xp is the total, CurrentLevelXp the total at which the
	/// current level began and NextLevelXp the total that reaches the next one.
	/// </summary>
	public interface ILevel
	{
		int Level { get; }

		int Xp { get; }

		int CurrentLevelXp { get; }

		int NextLevelXp { get; }
	}
}

namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// The player's level as the client holds it; Update copies the values of a server reply.
	/// </summary>
	public class UserLevel : ILevel
	{
		#region properties

		public int Level { get; private set; }

		public int Xp { get; private set; }

		public int CurrentLevelXp { get; private set; }

		public int NextLevelXp { get; private set; }

		#endregion

		public void Update(ILevel level)
		{
			Level = level.Level;
			Xp = level.Xp;
			CurrentLevelXp = level.CurrentLevelXp;
			NextLevelXp = level.NextLevelXp;
		}
	}
}

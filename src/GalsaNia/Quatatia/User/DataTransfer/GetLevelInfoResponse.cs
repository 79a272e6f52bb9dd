namespace GalsaNia.Quatatia.User.DataTransfer
{
	/// <summary>
	/// Reply of user.getLevelInfo: the player's level and experience.
	/// </summary>
	public class GetLevelInfoResponse : ILevel
	{
		public int Level { get; set; }

		public int Xp { get; set; }

		public int CurrentLevelXp { get; set; }

		public int NextLevelXp { get; set; }
	}
}

namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// Gives the player's current level and takes the XP the server granted for an action.
	/// </summary>
	public interface IUserLevelProvider
	{
		ILevel Level { get; }

		/// <summary>
		/// Takes over the level data of a server reply and announces a level-up when it says so.
		/// </summary>
		void GrantedXp(ReceivedXp xp);
	}
}

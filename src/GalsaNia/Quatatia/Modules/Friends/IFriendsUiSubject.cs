namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// The friend park visit as the visit HUD and the friend jobs see it: whose park it is, how many
	/// jobs the player has done there, and the ways to report a job or leave.
	/// </summary>
	public interface IFriendsUiSubject
	{
		IFriend Friend { get; }

		int JobsDone { get; }

		/// <summary>
		/// Counts one finished friend job.
		/// </summary>
		void JobDone();

		/// <summary>
		/// Returns to the player's own park.
		/// </summary>
		void GoBack();
	}
}

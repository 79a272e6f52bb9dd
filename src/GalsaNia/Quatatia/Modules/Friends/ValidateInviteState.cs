namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// The server's verdict on inviting a name (also the reason an accept failed). New and Deleted
	/// may be invited; Unknown is a name without an account.
	/// </summary>
	public enum ValidateInviteState
	{
		Unknown,
		New,
		Deleted,
		Occupied,
		Invite,
		Accepted,
		Amount,
		Blocked,
		ConnectionError,
		Friendfeature,
		User
	}
}

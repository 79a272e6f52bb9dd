namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// State of a friendship: invited and not yet answered, or accepted.
	/// </summary>
	public enum FriendState
	{
		Invite,
		Accepted
	}
}
